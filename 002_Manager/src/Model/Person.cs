/*
 * Serializable data class whose only member is an integer ID property.
 */
using System;

namespace Model
{
    [Serializable]
    public class Person
    {
        public int ID { get; set; }
    }
}
