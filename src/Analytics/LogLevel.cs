/*
 * Ranks logging verbosity from None (0) to All (3), so levels compare numerically.
 */
namespace Analytics {

public enum LogLevel {
	None,
	CriticalOnly,
	Debug,
	All
}

}
