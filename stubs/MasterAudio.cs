// Stand-in for MasterAudio: sounds are silent (no audio device here); it keeps the set of muted buses.
using System;
using System.Collections.Generic;

namespace DarkTonic.MasterAudio
{
    public static class MasterAudio
    {
        private static SortedSet<string> mutedBuses;

        // The muted buses, in name order; the host prints them and tests may clear them.
        public static SortedSet<string> MutedBuses
        {
            get
            {
                if (mutedBuses == null)
                {
                    mutedBuses = new SortedSet<string>(StringComparer.Ordinal);
                }
                return mutedBuses;
            }
        }

        public static void PlaySound(string soundGroup, float volume = 1f, float pitch = 1f, float delay = 0f, string variation = null)
        {
        }

        public static void PlaySoundAndForget(string soundGroup, float volume = 1f, float pitch = 1f, float delay = 0f, string variation = null)
        {
        }

        public static void StopAllOfSound(string soundGroup)
        {
        }

        public static void MuteBus(string busName)
        {
            MutedBuses.Add(busName);
        }

        public static void UnmuteBus(string busName)
        {
            MutedBuses.Remove(busName);
        }
    }
}
