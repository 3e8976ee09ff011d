/*
 * Holds book records and an in-memory table that maps each author from Author.getAuthors to three
 * books, filled once in the static constructor by switching on last name. The parameterless
 * getBooks gathers every author's books into a new array sorted by title. The overload builds an
 * Author from the given names and looks it up, relying on Author's value equality and hashing to
 * find the key.
 */
using System;
using System.Collections.Generic;

namespace BookService
{
    public class Book : IComparable<Book>
    {
        public String title, publisher, year;
        public bool inStock;
        public int numInStock;

        public Book(String title, String publisher, String year, bool inStock, int numInStock)
        {
            this.title = title;
            this.publisher = publisher;
            this.year = year;
            this.inStock = inStock;
            this.numInStock = numInStock;
        }

        private static Dictionary<Author, Book[]> booksByAuthor = new Dictionary<Author, Book[]>();
        // in-memory database where each author hashes to its books
        static Book()
        {
            foreach(Author a in Author.getAuthors())
            {
                // Matching is on last name only, and an author whose last name has no case gets no
                // table entry.
                switch (a.lastName)
                {
                    case "DeLillo":
                        booksByAuthor[a] = new Book[] {
                            new Book("White Noise", "Viking", "1985", true, 7 ),
						    new Book("Underworld", "Scribner", "1997", true, 15 ),
						    new Book("Cosmopolis", "Scribner", "2003", false, 0 ) };
                        break;
                    case "Pynchon":
                        booksByAuthor[a] = new Book[] {
                            new Book("The Crying of Lot 49", "Lippincot", "1966", true, 5 ),
                            new Book("Gravity's Rainbow", "Viking", "1973", true, 10 ),
                            new Book("Inherent Vice", "Penguin", "2009", true, 3 ) };
                        break;
                    case "Stephenson":
                        booksByAuthor[a] = new Book[] {
                            new Book("Snow Crash", "Bantam", "1992", true, 8 ),
                            new Book("Cryptonomicon", "Avon", "1999", true, 9 ),
                            new Book("Anathem", "William Morrow", "2008", true, 2 ) };
                        break;
                }
            }
        }

        public static Book[] getBooks()
        {
            List<Book> bookList = new List<Book>();
            foreach (Author a in Author.getAuthors())
            {
                // Every author from Author.getAuthors must have an entry here, or the indexer
                // throws KeyNotFoundException.
                Book[] books = booksByAuthor[a];
                bookList.AddRange(books);
            }
            // Sorting uses Book.CompareTo, so books from all authors interleave by title.
            bookList.Sort();
            return bookList.ToArray();
        }

        public static Book[] getBooks(String firstName, String lastName)
        {
            Author a = new Author(firstName, lastName);
            // Names with no entry throw KeyNotFoundException from the indexer.
            Book[] books = booksByAuthor[a];
            // Sorts the stored array in place, so the table's own array becomes title-ordered, and
            // the caller receives that same array.
            Array.Sort(books);
            return books;
        }

        public int CompareTo(Book other)
        {
            // Uses the culture-sensitive string comparison, so "Anathem" sorts before
            // "Cryptonomicon".
            return title.CompareTo(other.title);
        }

        public override string ToString()
        {
            return "Book: " + title;
        }
    }
}
