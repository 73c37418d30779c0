/*
 * Extension method that reports whether a type equals or derives from a given base type.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace DG.Tweening {
    public static class DOTweenAnimationExtensions {
        public static bool IsSameOrSubclassOf(this  Type t, Type tBase) {
            return t.IsSubclassOf(tBase) || t == tBase;
        }
    }
}
