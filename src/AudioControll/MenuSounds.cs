namespace Assets._Scripts {
	/// <summary>
	/// Sounds of the menu. AudioSettingsMenu gives each name an inspector slot, and clips are
	/// matched by name, so the order is free.
	/// </summary>
	public enum MenuSounds {
		Button,
		BuyButton,
		PlayButton,
		OnMotorUpdate,
		OnTiresUpdate,
		OnNitroUpdate,
		OnGunUpdate,
		OnBaffleUpdate,
		OnGasTankUpdate
	}
}
