/// <summary>
/// Lists two app variants; declaration order gives them underlying values 0 and 1.
/// </summary>
public enum AppType {
	GooglePlay_iOsFree,
	Amazon_iOsFull
}
