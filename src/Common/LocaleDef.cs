/*
 * Data for one language: its SystemLanguage, a short code shown on the debug buttons, and the
 * key/value texts that are looked up by key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    [Serializable]
    public class LocalizedEntry
    {
        public string key;
        public string value;
    }

    public class LocaleDef : ScriptableObject
    {
        public SystemLanguage language;
        public string languageCode;
        public List<LocalizedEntry> entries = new List<LocalizedEntry>();
    }
}
