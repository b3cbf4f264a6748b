namespace Assets._Scripts {
	/// <summary>
	/// Sounds of the game scene. AudioSettingsGame gives each name an inspector slot, and clips
	/// are matched by name. The first name is also what a channel that has played nothing holds,
	/// so GameAudioController.GetLockSources hands such a channel to that long sound.
	/// </summary>
	public enum GameSounds {
		GunShot,
		RocketShot,
		RocketExplosion,
		ShowWinPanel,
		ShowLoosePanel,
		AlienGunned1,
		AlienGunned2,
		AlienGunned3,
		AlienCrushed1,
		AlienCrushed2,
		AlienCrushed3,
		RobotCrushed1,
		RobotCrushed2,
		RobotCrushed3,
		ObctacleCrushed1,
		ObctacleCrushed2,
		ObctacleCrushed3,
		AlienExplosion,
		ObstacleExplosion,
		SlowingBeam
	}
}
