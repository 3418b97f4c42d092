/*
 * Lists user gender values; None is zero, so it is the default.
 */
namespace Analytics {

public enum UserGender {
	None,
	Male,
	Female
}

}
