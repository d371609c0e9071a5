using System;
using System.Media;

namespace M4
{
    /// <summary>
    /// Sound calls of the spoken alerts (the winmm PlaySound signature).
    /// </summary>
    internal static class UnmanagedMethods
    {
        /// <summary>
        /// Plays the wave file named by pszSound to its end; false when it can't be played.
        /// </summary>
        public static bool PlaySound(string pszSound, int hmod, int fdwSound)
        {
            try
            {
                using (var player = new SoundPlayer(pszSound))
                {
                    player.PlaySync();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
