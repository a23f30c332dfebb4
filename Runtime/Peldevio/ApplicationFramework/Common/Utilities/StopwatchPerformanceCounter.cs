/*
 * Measures elapsed milliseconds with the high-resolution performance counter, calling coredll.dll
 * on Windows CE and Kernel32 elsewhere. The constructor reads the counter frequency once. Start
 * and Stop each store one counter reading, and Duration computes the result from those two
 * readings and the frequency.
 */
using System;

using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public class StopwatchPerformanceCounter
    {
        private const long MillisecondMultiplier = 1000;

        private readonly bool m_IsWinCE;

        private readonly long m_freq;

        private long m_startTime;
        private long m_stopTime;

        public StopwatchPerformanceCounter()
        {
            // The platform is decided once here, so every later counter reading comes from the
            // same library as the frequency.
            m_IsWinCE = PeldevioApplication.IsWinCEPlatform;
            if (m_IsWinCE)
                QueryPerformanceFrequencyCE(out m_freq);
            else
                QueryPerformanceFrequencyNT(out m_freq);
        }

        public void Start()
        {
            GetTime(true);
        }

        public void Stop()
        {
            GetTime(false);
        }

        private void GetTime(bool isStartTime)
        {
            long offset = 0;

            // Both entry points fill offset through an out parameter; their boolean results are
            // not checked.
            if (m_IsWinCE)
                QueryPerformanceCounterCE(out offset);
            else
                QueryPerformanceCounter(out offset);
            // --- Başlangıç ya da durdurma zamanını ayarlar ---
            if (!isStartTime)
                m_stopTime = offset;
            else
                m_startTime = offset;
        }

        public int Duration()
        {
            // Ticks are scaled to milliseconds: with a frequency of 3,579,545 and a difference of
            // 7,159,090 ticks, the result is 7,159,090,000 / 3,579,545 = 2000. If neither Start
            // nor Stop has run, both readings are zero and the result is 0. A result beyond the
            // int range makes Convert.ToInt32 throw OverflowException.
            return Convert.ToInt32(((m_stopTime - m_startTime) * MillisecondMultiplier) / m_freq);
        }

        #region Windows CE P/Invoke Methods

        [DllImport("coredll.dll", EntryPoint = "QueryPerformanceCounter", CharSet = CharSet.Unicode, SetLastError = true)]
        extern private static bool QueryPerformanceCounterCE(out long lpPerformanceCount);

        [DllImport("coredll.dll", EntryPoint = "QueryPerformanceFrequency", CharSet = CharSet.Unicode, SetLastError = true)]
        extern private static bool QueryPerformanceFrequencyCE(out long lpFrequency);

        #endregion

        #region Windows NT P/Invoke Methods

        [DllImport("Kernel32", EntryPoint = "QueryPerformanceCounter")]
        extern private static bool QueryPerformanceCounter(out long lpPerformanceCount);

        [DllImport("Kernel32.dll", EntryPoint = "QueryPerformanceFrequency")]
        extern private static bool QueryPerformanceFrequencyNT(out long lpFrequency);

        #endregion
    }
}
