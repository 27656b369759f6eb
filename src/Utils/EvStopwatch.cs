using System;

namespace JalviLor.Utils;

// Třída s podporou offset - např při deserializaci, posunout o předchozí čas
internal class EvStopwatch : System.Diagnostics.Stopwatch
{
    /// <summary>
    /// Offset is added to every elapsed value below, so a restored measurement continues from the
    /// stored time. These members hide rather than override, so a caller holding a plain Stopwatch
    /// reference gets times without the offset.
    /// </summary>
    public TimeSpan Offset { get; private set; }

    public EvStopwatch(TimeSpan startOffset)
    {
        this.Offset = startOffset;
    }

    public EvStopwatch()
    {
        this.Offset = new TimeSpan(0);
    }

    /// <summary>
    /// Gets the total elapsed time measured by the current instance, in milliseconds.
    /// </summary>
    public new long ElapsedMilliseconds
    {
        get
        {
            return base.ElapsedMilliseconds + (long)this.Offset.TotalMilliseconds;
        }
    }

    /// <summary>
    ///  Gets the total elapsed time measured by the current instance, in timer ticks.
    /// </summary>
    public new long ElapsedTicks
    {
        get
        {
            // The offset is converted to Stopwatch ticks via Frequency, not to TimeSpan ticks;
            // with Frequency 10,000,000 a 2 s offset adds 20,000,000.
            return base.ElapsedTicks + (long)(this.Offset.TotalSeconds * Frequency);
        }
    }

    /// <summary>
    /// Gets the total elapsed time measured by the current instance
    /// </summary>
    public new TimeSpan Elapsed
    {
        get
        {
            return this.Offset.Add(base.Elapsed);
        }
    }

    public void SetOffset(TimeSpan offset)
    {
        this.Offset = offset;
    }
}
