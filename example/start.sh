#!/usr/bin/env bash
# Starts the game: the analytics server stand-in on 127.0.0.1:$PORT, then the example host with
# HTTP_PROXY pointing the WWW stand-in at it. Commands are read from standard input.
set -eu
cd "$(dirname "$0")/.."
PORT=${PORT:-8787}
dotnet build Game.slnx -v q -nologo >&2
dotnet stubs/AnalyticsServer/bin/Debug/net10.0/AnalyticsServer.dll "$PORT" &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
HTTP_PROXY=http://127.0.0.1:$PORT dotnet example/bin/Debug/net10.0/Example.dll
