/*
 * Three search strategies: INSTALLER, BEST_FIT and INSTALLER_THEN_BEST_FIT.
 */
namespace OnePF {
	public enum SearchStrategy {
		INSTALLER,
		BEST_FIT,
		INSTALLER_THEN_BEST_FIT,
	}
}
