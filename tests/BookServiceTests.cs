/*
 * Checks BookService's Book and Author types: the full book list, books looked up by author, and
 * how authors compare and match as keys.
 */
using System.Collections.Generic;
using System.Linq;
using BookService;
using Xunit;

namespace Tests
{
    public class BookServiceTests
    {
        [Fact]
        public void GetBooksGivesAllNineSortedByTitle()
        {
            string[] titles = Book.getBooks().Select(b => b.title).ToArray();
            Assert.Equal(9, titles.Length);
            // Sorting the titles with the current culture's comparer and comparing the result with
            // the list as returned shows that getBooks already gives them in that order.
            Assert.Equal(titles.OrderBy(t => t, System.StringComparer.CurrentCulture), titles);
        }

        [Fact]
        public void GetBooksOfAnAuthorIsSortedAndAnUnknownAuthorThrows()
        {
            Assert.Equal(new[] { "Anathem", "Cryptonomicon", "Snow Crash" },
                Book.getBooks("Neal", "Stephenson").Select(b => b.title));
            // An unknown author makes getBooks throw KeyNotFoundException rather than return an
            // empty sequence.
            Assert.Throws<KeyNotFoundException>(() => Book.getBooks("Neal", "Nobody"));
        }

        [Fact]
        public void AuthorsOrderByLastThenFirstNameAndMatchByValue()
        {
            // Adams sorts before Brown although Zed sorts after Al, so the last name decides
            // first. The next line, with equal last names, shows that the first name breaks the
            // tie.
            Assert.True(new Author("Zed", "Adams").CompareTo(new Author("Al", "Brown")) < 0);
            Assert.True(new Author("Al", "Brown").CompareTo(new Author("Bo", "Brown")) < 0);
            // A separately built but equal Author is found as a key, so equality and hashing go by
            // the names, not by reference.
            var d = new Dictionary<Author, int> { [new Author("Don", "DeLillo")] = 1 };
            Assert.True(d.ContainsKey(new Author("Don", "DeLillo")));
        }
    }
}
