/*
 * Shared settings asset with two switches, debug mode and all-unlocked.
 */
using UnityEngine;

namespace RENVEVIA
{
    public class ConfigDebug : SingletonScriptable<ConfigDebug>
    {
        public bool debugMode;
        public bool allUnlocked;
    }
}
