using Manager;
using Xunit;

namespace Tests
{
    public class ManagerTests
    {
        [Fact]
        public void ReadsTheShippedPeopleAndFindsById()
        {
            PersonManager manager = new PersonManager();
            Assert.NotEmpty(manager.GetList());
            int id = manager.GetList()[0].ID;
            Assert.Equal(id, manager.GetPersonByID(id).ID);
            // An ID not on the list gives null, not an exception.
            Assert.Null(manager.GetPersonByID(-1));
        }
    }
}
