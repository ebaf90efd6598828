/*
 * Writes AudioClips to 16-bit PCM WAV files and reads or deletes them, with paths resolved under
 * Application.persistentDataPath. SaveWav first reserves a zeroed 44-byte header, then appends the
 * sample data, then seeks back to fill in the header. The header comes last because its RIFF size
 * is taken from the finished stream length. Every path method appends .wav when it is missing and
 * passes the path through CheckPath, which also creates the directory.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder
{
public class WavSaver
{
    private const int BIT_DEPTH = 16;
    /// <summary>
    /// Scales float samples to signed 16-bit values: 0.5 becomes 16383 after truncation, and -1
    /// becomes -32767.
    /// </summary>
    private const int INT_SCALE = 32767;

    private const int LOW_BYTE_MASK = 255;
    private const int HIGH_BYTE_SHIFT = 8;

    private const int SUBCHUNK_1_LENGTH = 16;

    private const int BYTES_PER_SAMPLE = 2;

    private const int HEADER_SIZE = 44;

    private const ushort ONE = 1;

    public static bool SaveWav(string path, AudioClip clip)
    {    
        bool retVal = true;
        if (!path.ToLower().EndsWith(".wav"))
        {
            path += ".wav";
        }

        // Path.Combine returns the second argument unchanged when it is rooted, so an absolute
        // path is kept as given.
        path = CheckPath(path);

        using (FileStream wavStream = CreateWavStream(path))
        {
            if (wavStream != null)
            {
                WriteClipData(wavStream, clip);
                // Must run after the data is written, since the header's RIFF size is read from
                // wavStream.Length.
                WriteWavHeader(wavStream, clip);
            }
            else
            {
                retVal = false;
            }
        }

        return retVal;
    }

    private static string CheckPath(string path)
    {
        string newPath = Path.Combine (Application.persistentDataPath, path);
        Directory.CreateDirectory (Path.GetDirectoryName (newPath));
        return newPath;
    }

    private static FileStream CreateWavStream(string path)
    {
        // FileMode.Create replaces any existing file with the same name.
        FileStream fileStream = new FileStream(path, FileMode.Create);
        if (fileStream != null)
        {
            byte emptyByte = new byte();

            // Reserves the header so that sample data starts at offset 44. WriteWavHeader
            // overwrites these bytes later.
            for (int i = 0; i < HEADER_SIZE; i++) //preparing the header
            {
                fileStream.WriteByte(emptyByte);
            }
        }
        return fileStream;
    }

    public static byte[] GetByteData(string path)
    {
        if (!path.ToLower().EndsWith(".wav"))
        {
            path += ".wav";
        }

        path = CheckPath(path);
        return File.ReadAllBytes (path);
    }

    public static void Delete(string path)
    {
        if (!path.ToLower().EndsWith(".wav"))
        {
            path += ".wav";
        }

        path = CheckPath(path);
        File.Delete(path);
    }

    public static byte[] GetByteData(AudioClip clip)
    {
        // Counts interleaved values. For example, a stereo clip of 1000 frames gives 2000 values
        // and a 4000-byte buffer.
        var samples = clip.samples * clip.channels;

        int bufferSize = samples * BYTES_PER_SAMPLE;

        float[] muSourceData = new float[samples];
        clip.GetData(muSourceData, 0);

        byte[] destinationData = new byte[bufferSize];

        int intData;

        for (int i = 0; i < samples; i++)
        {
            intData = (int)(muSourceData[i] * INT_SCALE);
            // Stored little-endian. For -32767 the low byte is 1 and the shifted high byte is 128,
            // which read back as a 16-bit value gives -32767.
            destinationData[i * BYTES_PER_SAMPLE] = (byte)(intData & LOW_BYTE_MASK);
            destinationData[i * BYTES_PER_SAMPLE + 1] = (byte)(intData >> HIGH_BYTE_SHIFT);
        }

        return destinationData;
    }


    private static void WriteClipData(FileStream wavStream, AudioClip clip)
    {
        byte[] bytes = GetByteData(clip);

        wavStream.Write(bytes, 0, bytes.Length);
    }

    private static void WriteWavHeader(FileStream wavStream, AudioClip clip)
    {
        var hz = clip.frequency;
        var channels = clip.channels;
        // clip.samples counts frames per channel, so the data size below is multiplied by
        // channels.
        var samples = clip.samples;

        wavStream.Seek(0, SeekOrigin.Begin);

        Byte[] riff = System.Text.Encoding.UTF8.GetBytes("RIFF");
        wavStream.Write(riff, 0, 4);

        // The RIFF size excludes the 8 bytes of the "RIFF" tag and this field. With 4000 data
        // bytes the stream is 4044 long, so the field holds 4036.
        Byte[] chunkSize = BitConverter.GetBytes(wavStream.Length - 8);
        wavStream.Write(chunkSize, 0, 4);

        Byte[] wave = System.Text.Encoding.UTF8.GetBytes("WAVE");
        wavStream.Write(wave, 0, 4);

        Byte[] fmt = System.Text.Encoding.UTF8.GetBytes("fmt ");
        wavStream.Write(fmt, 0, 4);

        Byte[] subChunk1 = BitConverter.GetBytes(SUBCHUNK_1_LENGTH);
        wavStream.Write(subChunk1, 0, 4);
	    
        Byte[] audioFormat = BitConverter.GetBytes(ONE);
        wavStream.Write(audioFormat, 0, 2);

	    // GetBytes on an int gives 4 bytes. Writing only the first 2 keeps the low half on a
	    // little-endian system.
	    wavStream.Write (BitConverter.GetBytes (channels), 0, 2);
        wavStream.Write (BitConverter.GetBytes (hz), 0, 4);

        // For example, 22400 Hz mono gives 44800 bytes per second.
        Byte[] byteRate = BitConverter.GetBytes(hz * channels * 2); // sampleRate * bytesPerSample*number of channels, here 44100*2*2
        wavStream.Write(byteRate, 0, 4);

        ushort blockAlign = (ushort)(channels * BYTES_PER_SAMPLE);
        wavStream.Write(BitConverter.GetBytes(blockAlign), 0, 2);

        ushort bps = BIT_DEPTH;
        wavStream.Write(BitConverter.GetBytes(bps), 0, 2);

        Byte[] datastring = System.Text.Encoding.UTF8.GetBytes("data");
        wavStream.Write(datastring, 0, 4);

        // Data size in bytes, matching what GetByteData wrote. For example, 1000 stereo frames
        // give 4000.
        Byte[] subChunk2 = BitConverter.GetBytes(samples * channels * 2);
        wavStream.Write(subChunk2, 0, 4);
    }
}
}
