/*
 * Holds an adjustable animation time and fixed vision limits, with int.MaxValue as the unlimited
 * level.
 */
using UnityEngine;
using DG.Tweening;

namespace RENVEVIA
{
    public class GameValues
    {
        public float animationTime                         = 1.0f;

        public const int smallVisions                      = 15;
        public const int normalVisions                     = 50;
        public const int bigVisions                        = 120;
        public const int unlimitedVisions                  = int.MaxValue;
    }
}
