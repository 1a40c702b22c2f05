// The logic functions of Module1 that the compiled code calls, cut out of Module1.cs, which
// stays out of the build with the rest of the C++ runtime glue.
internal partial class Module1
{
    /// <summary>
    /// Goes through System.Convert, so the type argument must be one Convert can turn into a float,
    /// or the call throws.
    /// </summary>
    internal static float ConvertToFloat<InputType>(InputType value)
    {
        return System.Convert.ToSingle(value);
    }

    internal static byte[] ApplyVolumeToSamples(double[] samples, float volumeLevel, float volumeBalance)
    {
        // The level is taken as decibels, held to ±50 and turned into a linear gain by 10^(dB/20);
        // for example 6 dB gives about 2.0, and -50 dB about 0.003.
        double decibels;
        if (50 < volumeLevel)
        {
            decibels = 50;
        }
        else if (-50 > volumeLevel)
        {
            decibels = -50;
        }
        else
        {
            decibels = volumeLevel;
        }
        volumeLevel = ((float)(System.Math.Pow(10.0, decibels / 20.0)));

        // Balance only lowers one side: a positive balance lowers the left and a negative one the
        // right, by the factor 1 - |balance|; with 0.25 the left gets 0.75 of the gain and the
        // right the full gain.
        float leftRatio;
        if (volumeBalance <= 0f)
        {
            leftRatio = volumeLevel;
        }
        else
        {
            leftRatio = ((float)((1.0 - ((float)(System.Math.Abs((double)volumeBalance)))) * volumeLevel));
        }
        float rightRatio;
        if (volumeBalance >= 0f)
        {
            rightRatio = volumeLevel;
        }
        else
        {
            rightRatio = ((float)((1.0 - ((float)(System.Math.Abs((double)volumeBalance)))) * volumeLevel));
        }

        // Output is interleaved 16-bit stereo, left then right for each sample, so each input
        // sample takes four bytes.
        System.Collections.Generic.List<byte> _Result = new System.Collections.Generic.List<byte>(samples.Length * 4);
        for (int i = 0; i < samples.Length; i++)
        {
            double sample = System.Convert.ToSingle(samples[i]);

            double leftValue = sample * leftRatio;
            float left;
            // Scaled values are clamped to the 16-bit range; the later int cast truncates toward
            // zero, so 1.9 becomes 1.
            if (32767.0 < leftValue)
            {
                left = 32767f;
            }
            else if (-32768.0 > leftValue)
            {
                left = -32768f;
            }
            else
            {
                left = (float)leftValue;
            }

            double rightValue = sample * rightRatio;
            float right;
            if (32767.0 < rightValue)
            {
                right = 32767f;
            }
            else if (-32768.0 > rightValue)
            {
                right = -32768f;
            }
            else
            {
                right = (float)rightValue;
            }

            // BitConverter writes in the machine's byte order.
            _Result.AddRange(System.BitConverter.GetBytes((short)(int)left));
            _Result.AddRange(System.BitConverter.GetBytes((short)(int)right));
        }
        return _Result.ToArray();
    }

    /// <summary>
    /// Compares end times (Location + Duration), and the negation puts the later end first, so a
    /// sort with it runs descending.
    /// </summary>
    internal static int ComparePlaybackStart(CytaVan.Audio.IPlaybackDescription x, CytaVan.Audio.IPlaybackDescription y)
    {
        System.TimeSpan yEnd = y.Location + y.Duration;
        return -System.TimeSpan.Compare(x.Location + x.Duration, yEnd);
    }

    /// <summary>
    /// Zero or negative time gives 0; otherwise with 16-bit stereo the frame is 4 bytes and the
    /// mask 3, so 0.00001 s at 44100 Hz gives ceil(1.764) = 2, then (2 + 3) &amp; ~3 = 4.
    /// </summary>
    internal static uint ComputeAlignedByteCount(double seconds, uint samplesPerSecond, ushort bitsPerSample, ushort channels)
    {
        if (seconds <= 0)
        {
            return 0;
        }

        ushort bytesPerSample = ((ushort)(bitsPerSample * channels / 8));
        uint bytesToAlign = (uint)(bytesPerSample - 1);
        uint validBytes = (uint)System.Math.Ceiling(bytesPerSample * samplesPerSecond * seconds);
        uint maxSize;
        // A one-byte frame leaves the mask at 0 and the count unrounded.
        if (bytesToAlign <= 0)
        {
            maxSize = validBytes;
        }
        else
        {
            maxSize = (validBytes + bytesToAlign) & ~bytesToAlign;
        }
        return maxSize;
    }

    /// <summary>
    /// Same rounding with the frame size passed in: 0.5 s at 176400 bytes per second is 88200, and
    /// with bytesToAlign 4 the mask 3 leaves it at 88200.
    /// </summary>
    internal static uint ComputeAlignedBytes(double seconds, uint bytesPerSecond, uint bytesToAlign)
    {
        if (seconds <= 0)
        {
            return 0;
        }
        uint alignMask = bytesToAlign - 1;
        uint validBytes = (uint)System.Math.Ceiling(bytesPerSecond * seconds);
        uint maxSize;
        // A bytesToAlign of 1 gives mask 0 and no rounding.
        if (alignMask <= 0)
        {
            maxSize = validBytes;
        }
        else
        {
            maxSize = (validBytes + alignMask) & ~alignMask;
        }
        return maxSize;
    }
}
