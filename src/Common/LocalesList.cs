/*
 * Asset listing the locales to search; its first entry is the last fallback.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    public class LocalesList : ScriptableObject
    {
        public List<LocaleDef> locales = new List<LocaleDef>();
    }
}
