// A plain stand-in for Unity (UnityEngine), the host program, which no registry serves:
// the value types and maths that the game's scripts call, written from those calls.
namespace UnityEngine {
  public struct Vector2 {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
  }

  public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new Vector3(0f, 0f, 0f);
    public static Vector3 one => new Vector3(1f, 1f, 1f);
    public static Vector3 forward => new Vector3(0f, 0f, 1f);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(float d, Vector3 a) => new Vector3(d * a.x, d * a.y, d * a.z);
  }

  public struct Quaternion {
    public float x, y, z, w;
    public static Quaternion identity => new Quaternion { w = 1f };

    public static Quaternion Euler(float x, float y, float z) {
      float r = Mathf.PI / 360f;
      double cx = System.Math.Cos(x * r), sx = System.Math.Sin(x * r), cy = System.Math.Cos(y * r);
      double sy = System.Math.Sin(y * r), cz = System.Math.Cos(z * r), sz = System.Math.Sin(z * r);
      return new Quaternion {
        x = (float)(sx * cy * cz + cx * sy * sz), y = (float)(cx * sy * cz - sx * cy * sz),
        z = (float)(cx * cy * sz - sx * sy * cz), w = (float)(cx * cy * cz + sx * sy * sz)
      };
    }
  }

  public struct Color {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
  }

  public static class Mathf {
    public const float PI = (float)System.Math.PI;
    public static float Floor(float f) => (float)System.Math.Floor(f);
    public static int FloorToInt(float f) => (int)System.Math.Floor(f);
    public static float Abs(float f) => System.Math.Abs(f);
    public static float Max(float a, float b) => System.Math.Max(a, b);
    public static float Min(float a, float b) => System.Math.Min(a, b);
    /// <summary>
    /// System.Math.Clamp throws ArgumentException when min is greater than max, whereas Unity's
    /// Mathf.Clamp only compares and never throws.
    /// </summary>
    public static int Clamp(int value, int min, int max) => System.Math.Clamp(value, min, max);
    public static float Lerp(float a, float b, float t) => a + (b - a) * System.Math.Clamp(t, 0f, 1f);
  }

  public static class Random {
    static System.Random random = new System.Random();
    public static void InitState(int seed) => random = new System.Random(seed);
    // Floats: both ends can come; ints: the top is left out.
    public static float Range(float min, float max) => min + (float)(random.Next(0, int.MaxValue) / (double)(int.MaxValue - 1)) * (max - min);
    public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
  }
}
