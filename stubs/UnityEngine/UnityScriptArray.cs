// Stand-in for Unity (not Unity's code): UnityScript.Lang.Array, the JavaScript-style growable
// array of the old UnityScript runtime, with the members the game's scripts use.
using System;
using System.Collections;

namespace UnityScript.Lang
{
    public class Array : IEnumerable
    {
        private readonly ArrayList items = new ArrayList();

        public object this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        public int length
        {
            get { return items.Count; }
        }

        public void Push(object value)
        {
            items.Add(value);
        }

        /// <summary>A typed copy, e.g. ToBuiltin(typeof(Product)) gives a Product[].</summary>
        public System.Array ToBuiltin(Type type)
        {
            return items.ToArray(type);
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }
}
