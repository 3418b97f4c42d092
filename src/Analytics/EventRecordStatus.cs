/*
 * Lists the outcomes of recording an analytics event; Failed is the zero default.
 */
namespace Analytics {

public enum EventRecordStatus {
	Failed,
	Recorded,
	UniqueCountExceeded,
	ParamsCountExceeded,
	LogCountExceeded,
	LoggingDelayed
}

}
