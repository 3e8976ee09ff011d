/*
 * Models an author identified by first and last name, and supplies a fixed list of three authors.
 * It defines value equality and last-then-first ordering so authors can be used as dictionary keys
 * and be sorted.
 */
using System;
using System.Collections.Generic;

namespace BookService
{
    public class Author : IComparable<Author>
    {
        public String firstName, lastName;
        public Author(String firstName, String lastName)
        {
            this.firstName = firstName;
            this.lastName = lastName;
        }

        public int CompareTo(Author other)
        {
            // Last name decides first, and first name breaks ties only, so DeLillo sorts before
            // Pynchon whatever the first names.
            int c = lastName.CompareTo(other.lastName);
            if (c == 0) return firstName.CompareTo(other.firstName);
            else return c;
        }

        private static Author[] authors = new List<Author> {
			new Author("Don", "DeLillo"),
			new Author("Thomas", "Pynchon"),
			new Author("Neal", "Stephenson")
		}.ToArray();

        public static Author[] getAuthors()
        {
            return authors;
        }

        public override string ToString()
        {
            return "Author: " + lastName + ", " + firstName;
        }

        /// <summary>
        /// Two distinct Author objects with the same names count as equal, so an Author built from
        /// the same names matches one from the static array.
        /// </summary>
        public override bool Equals(object obj)
        {
            if(obj == null || !(obj is Author)) return false;
            Author tmp = (Author)obj;
            return this.firstName == tmp.firstName &&
                this.lastName == tmp.lastName;
        }

        public override int GetHashCode()
        {
            // Hashes the same two fields Equals compares, so equal authors always hash alike.
            return (lastName + firstName).GetHashCode();
        }
    }
}
