/*
 * Routes standard output and error through replaceable writers that can be muted, and times
 * stretches of code. While SuppressOutput is on, Out and Error return a NullWriter instead of the
 * stored writer; NullWriter is a StringWriter whose listed Write and WriteLine overloads drop
 * their input. Stopwatch keeps one static tick mark: init sets it, and each split prints the
 * milliseconds since the mark and then moves the mark.
 */
using System;
using System.IO;

namespace com.renrador.obrabex
{

  public abstract class StandardIO
	{
    /** @name Static data
     */
    //@{
		private static TextWriter stdOut = Console.Out;
		/// <summary>
		/// The Console writers are captured when the class initializes, so a later Console.SetOut
		/// or SetError does not change them here.
		/// </summary>
		private static TextWriter stdErr = Console.Error;

    /// <summary>
    /// Out and Error each have their own discarding writer.
    /// </summary>
    private static TextWriter nullOut = new NullWriter();
    private static TextWriter nullErr = new NullWriter();

    private static Boolean suppressOutput = false;
    //@}

    private StandardIO() { }

    public static bool SuppressOutput
    {
      get {return suppressOutput;}
      set {suppressOutput = value;}
    }

    public static TextWriter Out {
      get {
        if (suppressOutput) return nullOut;
        return stdOut;
      }
      // Setting replaces the real writer even while output is muted; the new writer is handed out
      // once SuppressOutput is turned off.
      set {stdOut = value;}
    }

    public static TextWriter Error {
      get {
        if (suppressOutput) return nullErr;
        return stdErr;
      }
      set {stdErr = value;}
    }
  }

  public class NullWriter: StringWriter 
  {
    /** @name Inherited methods.
     */
    //@{
    public override void WriteLine() {}
    public override void WriteLine(Boolean b) {}
    public override void WriteLine(char b) {}
    public override void WriteLine(char[] b) {}
    public override void WriteLine(Decimal b) {}
    public override void WriteLine(Double b) {}
    public override void WriteLine(Int32 b) {}
    public override void WriteLine(Int64 b) {}
    public override void WriteLine(object b) {}
    public override void WriteLine(Single b) {}
    public override void WriteLine(string str) {}
    public override void WriteLine(UInt32 b) {}
    public override void WriteLine(UInt64 b) {}
    public override void WriteLine(string s, object o1) {}
    public override void WriteLine(string s, params object[] o) {}
    public override void WriteLine(char[] c, int start, int count) {}
    public override void WriteLine(string s, object o1, object o2) {}
    public override void WriteLine(string s, object o1, object o2, object o3) {}

    public override void Write(Boolean b) {}
    public override void Write(char b) {}
    public override void Write(char[] b) {}
    public override void Write(Decimal b) {}
    public override void Write(Double b) {}
    public override void Write(Int32 b) {}
    public override void Write(Int64 b) {}
    public override void Write(object b) {}
    public override void Write(Single b) {}
    public override void Write(string str) {}
    public override void Write(UInt32 b) {}
    public override void Write(UInt64 b) {}
    public override void Write(string s, object o1) {}
    public override void Write(string s, params object[] o) {}
    public override void Write(char[] c, int start, int count) {}
    public override void Write(string s, object o1, object o2) {}
    public override void Write(string s, object o1, object o2, object o3) {}
    //@}
  }

  internal class Stopwatch
  {
    private static long ticks;
    
    public static void init() {
      ticks = DateTime.Now.Ticks;
    }
    
    public static void split(String message) {
      DateTime now = DateTime.Now;
      long newTicks = now.Ticks;
      // Ticks are 100-nanosecond units, so dividing by 10000 gives milliseconds; a gap of
      // 25,000,000 ticks prints 2500. Without init the mark is 0, so the first split prints the
      // current time's entire tick count in milliseconds.
      Console.WriteLine("SPLIT: " + message + ": " + (newTicks - ticks) / 10000);
      ticks = newTicks;
    }
  }


}
