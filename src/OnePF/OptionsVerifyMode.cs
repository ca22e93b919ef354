namespace OnePF {
	/// <summary>
	/// Represents levels of Google Play purchase receipt verification. For now it only has effect in Google Play, but not in Amazon store.
	/// </summary>
	public enum OptionsVerifyMode {
		/// <summary>
		/// The default value. Verify purchase receipts in every possible way. At least one purchase verifier must be set at Android Manifest.xml.
		/// </summary>
		VERIFY_EVERYTHING,
		/// <summary>
		/// Skip purchase verification. You may want to use this option if you verify purchases on your own server.
		/// </summary>
		VERIFY_SKIP,
		/// <summary>
		/// Verify only known purchases at Security.MarketPublicKey or in timeline variable. This is rare option that is used in cases when developer encrypts products' prices or does something fancy.
		/// </summary>
		VERIFY_ONLY_KNOWN
	}
}
