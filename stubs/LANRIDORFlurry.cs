// A plain stand-in for the analytics wrapper, an outside service that is not rebuilt here:
// it sends nothing, it writes each event's key and value to standard output.
public class LANRIDORFlurry {
  public static LANRIDORFlurry Instance { get; } = new LANRIDORFlurry();

  public void pSetEventKeyVal(string key, string value) {
    System.Console.WriteLine("Analytics event: " + key + " = " + value);
  }
}
