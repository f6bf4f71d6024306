/*
 * A generic key/value pair whose private fields Unity serializes and whose properties expose them.
 */
using UnityEngine;

namespace Library.Data {
    [System.Serializable]
    public class Pair<T1, T2> {

        [SerializeField] private T1 key;
        [SerializeField] private T2 value;

        public T1 Key { get => key; set => key = value; }
        public T2 Value { get => value; set => this.value = value; }

        public Pair(T1 _key, T2 _value) {
            key = _key;
            value = _value;
        }

    }

}
