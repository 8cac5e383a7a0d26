/*
 * Holds a name, an untyped data payload and a content type.
 */
using UnityEngine;

namespace LANMERIA {
    internal class MultiformData {

        public string Name;
        public object Data;
        public string ContentType;

    }
}
