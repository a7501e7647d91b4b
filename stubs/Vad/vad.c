/*
 * Stands in for the native "vad" library that src/Vad.cs P/Invokes (init, vadStart, isVadAvaiable,
 * clear, reset): an energy-based voice activity check on 16-bit little-endian mono PCM.
 *
 * The audio is cut into 10 ms windows (the remainder is kept for the next call). A window is voiced
 * when its RMS exceeds both the noise floor times the sound/noise ratio given to init and an absolute
 * floor (about -42 dBFS). The noise floor follows the quietest windows: it drops to a quieter window
 * at once and rises slowly. Speech starts after 3 voiced windows in a row; it ends when the voiced
 * windows have been absent for the silent time given to init.
 *
 * vadStart returns, for the audio handed in: 1 while there is speech (or the silent time after it has
 * not yet passed), 2 when there is none (before speech starts, and once the silent time has passed
 * after speech), -1 when init has not been called or the arguments are bad.
 */
#include <math.h>
#include <stdint.h>
#include <string.h>

#if defined(_WIN32)
#define VAD_EXPORT __declspec(dllexport)
#else
#define VAD_EXPORT __attribute__((visibility("default")))
#endif

#define VAD_SPEAK 1
#define VAD_SILENT 2
#define VAD_ERROR (-1)

#define ONSET_WINDOWS 3
#define ABSOLUTE_FLOOR 260.0   /* RMS of 16-bit samples, about -42 dBFS */
#define NOISE_RISE 0.02        /* share of the gap the floor rises by per window */

static int g_inited = 0;
static int g_window = 160;           /* samples per 10 ms window */
static float g_ratio = 2.25f;
static int g_silent_windows = 100;   /* windows of silence that end speech */

static int16_t g_carry[4800];
static int g_carry_len = 0;
static double g_noise = ABSOLUTE_FLOOR;
static int g_voiced_run = 0;
static int g_silent_run = 0;
static int g_speaking = 0;

static void reset_state(void)
{
    g_carry_len = 0;
    g_noise = ABSOLUTE_FLOOR;
    g_voiced_run = 0;
    g_silent_run = 0;
    g_speaking = 0;
}

VAD_EXPORT int init(int sampleRate, float soundNoiseRation, int silentTime)
{
    if (sampleRate <= 0 || sampleRate > 48000 || soundNoiseRation <= 0.0f || silentTime < 0)
        return VAD_ERROR;
    g_window = sampleRate / 100;
    g_ratio = soundNoiseRation;
    g_silent_windows = silentTime / 10;
    if (g_silent_windows < 1)
        g_silent_windows = 1;
    reset_state();
    g_inited = 1;
    return 0;
}

VAD_EXPORT int isVadAvaiable(void)
{
    return g_inited;
}

VAD_EXPORT void reset(void)
{
    reset_state();
}

VAD_EXPORT int clear(void)
{
    reset_state();
    return 0;
}

/* Takes one full window: updates the noise floor and the speech state. */
static void check_window(const int16_t *s, int n)
{
    double sum = 0.0;
    for (int i = 0; i < n; i++)
        sum += (double)s[i] * (double)s[i];
    double rms = sqrt(sum / n);

    double threshold = g_noise * g_ratio;
    if (threshold < ABSOLUTE_FLOOR)
        threshold = ABSOLUTE_FLOOR;
    int voiced = rms > threshold;

    if (rms < g_noise)
        g_noise = rms;
    else if (!voiced)
        g_noise += (rms - g_noise) * NOISE_RISE;

    if (voiced) {
        g_voiced_run++;
        g_silent_run = 0;
        if (!g_speaking && g_voiced_run >= ONSET_WINDOWS) {
            g_speaking = 1;
        }
    } else {
        g_voiced_run = 0;
        if (g_speaking) {
            g_silent_run++;
            if (g_silent_run >= g_silent_windows) {
                g_speaking = 0;
            }
        }
    }
}

VAD_EXPORT int vadStart(const uint8_t *audioData, int len)
{
    if (!g_inited || audioData == NULL || len < 0)
        return VAD_ERROR;
    int samples = len / 2;
    for (int i = 0; i < samples; i++) {
        g_carry[g_carry_len++] = (int16_t)(audioData[2 * i] | (audioData[2 * i + 1] << 8));
        if (g_carry_len == g_window) {
            check_window(g_carry, g_window);
            g_carry_len = 0;
        }
    }
    return g_speaking ? VAD_SPEAK : VAD_SILENT;
}
