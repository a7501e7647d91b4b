/*
 * P/Invoke bindings to the native library named vad, where each method maps to the export of the
 * same name. ISilentCheckImpl calls init, vadStart, isVadAvaiable and reset, and treats a vadStart
 * result of 2 as silence.
 */
using System.Runtime.InteropServices;

public class Vad
{
    private const string DllName = "vad";

    [DllImport(DllName, EntryPoint = "init")]
    public static extern int init(int sampleRate, float soundNoiseRation, int silentTime);

    [DllImport(DllName, EntryPoint = "vadStart")]
    public static extern int vadStart(byte[] audioData, int len);

    [DllImport(DllName, EntryPoint = "isVadAvaiable")]
    public static extern bool isVadAvaiable();

    [DllImport(DllName, EntryPoint = "clear")]
    public static extern int clear();

    [DllImport(DllName, EntryPoint = "reset")]
    public static extern void reset();
}
