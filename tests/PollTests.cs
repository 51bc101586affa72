/*
 * Exercises the poll service and the model factory against an in-memory SQLite database. xUnit
 * builds a new instance for every test, so each test opens its own connection, creates the schema
 * and drops the database in Dispose. The static App and OtherApp ids are shared across tests, but
 * no rows carry over. Polls in OtherApp check that each operation stays within one application.
 */
using GALREVAN.Communication.Business;
using GALREVAN.Communication.DB;
using GALREVAN.Communication.Entities;
using GALREVAN.FileManagementService.Business.ObjectRelations;
using GALREVAN.FileManagementService.Models;
using GALREVAN.Framework.Business;
using GALREVAN.RatingService.Models.Polls;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace GALREVAN.Poll.Business.Tests
{
    public class PollTests : IDisposable
    {
        private static readonly Guid App = Guid.NewGuid();
        private static readonly Guid OtherApp = Guid.NewGuid();
        private readonly RequestUser _actor = new RequestUser { UserId = Guid.NewGuid() };
        /// <summary>
        /// A ":memory:" database lives only while its connection is open. The connection is opened
        /// before EnsureCreated and passed to EF directly, so it stays open for the whole test.
        /// </summary>
        private readonly SqliteConnection _connection = new SqliteConnection("DataSource=:memory:");
        private readonly CommunicationDbContext _db;
        private readonly PollService _service;

        public PollTests()
        {
            _connection.Open();
            _db = new CommunicationDbContext(new DbContextOptionsBuilder<CommunicationDbContext>().UseSqlite(_connection).Options);
            _db.Database.EnsureCreated();
            _service = new PollService(new PollRepository(_db));
        }

        public void Dispose()
        {
            // The context is disposed first; disposing the connection then discards the in-memory
            // database.
            _db.Dispose();
            _connection.Dispose();
        }

        /// <summary>
        /// Choices come after the optional applicationId, so a call that passes choices must also
        /// pass the application, as in SaveAsync("b", App, "Phở").
        /// </summary>
        private Task<PollEntity> SaveAsync(string name, Guid? applicationId = null, params string[] choices)
        {
            var poll = new PollEntity { Name = name, ChoiceObjs = choices.Select(c => new Choice { Id = Guid.NewGuid(), Name = c }).ToList() };
            return _service.SaveAsync(applicationId ?? App, poll, _actor);
        }

        /// <summary>
        /// Names of App's polls in the order the service returns them, joined by commas without
        /// spaces, e.g. "c,a,b".
        /// </summary>
        private async Task<string> NamesAsync(PollQueryModel query)
        {
            return string.Join(",", (await _service.GetAllAsync(App, query)).Items.Select(p => p.Name));
        }

        [Fact]
        public async Task SaveAsync_AddsNewPoll_AndUpdatesOnlyThatApplicationsPoll()
        {
            var saved = await SaveAsync("Lunch");
            Assert.Equal(App, saved.ApplicationId);
            Assert.Equal(_actor.UserId, saved.CreatedByUserId);

            var update = new PollEntity { Id = saved.Id, Name = "Dinner", ChoiceObjs = new List<Choice> { new Choice { Name = "Soup" } } };
            await _service.SaveAsync(App, update, _actor);
            // The same Id under OtherApp is expected to create a separate poll with a new Id and
            // leave App's poll unchanged.
            var foreign = await _service.SaveAsync(OtherApp, new PollEntity { Id = saved.Id, Name = "Other" }, _actor);
            var found = await _service.FindAsync(App, saved.Id);
            Assert.Equal("Dinner", found!.Name);
            Assert.Equal("Soup", Assert.Single(found.ChoiceObjs).Name);
            Assert.NotEqual(saved.Id, foreign.Id);
        }

        [Fact]
        public async Task GetAllAsync_FiltersSortsAndPages()
        {
            // Created in the order b, a, c; "d" is in OtherApp with its own "Phở" choice, so the
            // text search also checks app scoping.
            var pho = await SaveAsync("b", App, "Phở", "Rice");
            var bread = await SaveAsync("a", App, "Bread");
            var tea = await SaveAsync("c", App, "Tea");
            await SaveAsync("d", OtherApp, "Phở");
            (bread.ObjectId, bread.IsActive, bread.Type) = (Guid.NewGuid(), true, "food");
            pho.EndDate = DateTime.Now.AddDays(-1);
            tea.StartDate = DateTime.Now.AddDays(5);
            // Saving again stores the changes: a gets an ObjectId and becomes an active "food"
            // poll, b ended yesterday, and c starts in five days.
            foreach (var poll in new[] { bread, pho, tea })
            {
                await _service.SaveAsync(App, poll, _actor);
            }

            // The expected default is newest-created first: b, a and c were created in that order,
            // giving "c,a,b" even though the updates ran a, b, c.
            Assert.Equal("c,a,b", await NamesAsync(new PollQueryModel()));
            // The caller's lower-case "name" works as a sort field, and a leading '-' reverses the
            // order.
            Assert.Equal("c,b,a", await NamesAsync(new PollQueryModel { Sort = "-name" }));
            Assert.Equal("b", await NamesAsync(new PollQueryModel { ListTextSearch = new List<string> { "phở" } }));
            // Terms are alternatives and ignore case: "BREAD" finds a and "rice" finds b.
            Assert.Equal("a,b", await NamesAsync(new PollQueryModel { ListTextSearch = new List<string> { "BREAD", "rice" }, Sort = "name" }));
            Assert.Equal("a", await NamesAsync(new PollQueryModel { ObjectId = bread.ObjectId }));
            Assert.Equal("a", await NamesAsync(new PollQueryModel { IsActive = true, Type = "food" }));
            // a has no dates and passes, b ended yesterday and passes, and c starts after the
            // bound and is left out.
            Assert.Equal("a,b", await NamesAsync(new PollQueryModel { ToDate = DateTime.Now.AddDays(1), Sort = "name" }));
            // With FromDate set to now, b, which ended yesterday, is left out, while a, which has
            // no dates, and c still pass.
            Assert.Equal("a,c", await NamesAsync(new PollQueryModel { FromDate = DateTime.Now, Sort = "name" }));

            // Sorted a, b, c in pages of 2, page 2 skips two polls and holds only c, while
            // TotalRecords still counts all 3.
            var page = await _service.GetAllAsync(App, new PollQueryModel { Sort = "name", CurrentPage = 2, PageSize = 2 });
            Assert.Equal(3, page.TotalRecords);
            Assert.Equal("c", Assert.Single(page.Items).Name);
        }

        [Fact]
        public async Task FindAsync_FindsPollOfApplication_AndOtherwiseReturnsNull()
        {
            var poll = await SaveAsync("Lunch");
            Assert.Equal("Lunch", (await _service.FindAsync(App, poll.Id))!.Name);
            Assert.Null(await _service.FindAsync(App, Guid.NewGuid()));
            Assert.Null(await _service.FindAsync(OtherApp, poll.Id));
        }

        [Fact]
        public async Task DeleteAsync_RemovesPoll()
        {
            var poll = await SaveAsync("Lunch");
            await _service.DeleteAsync(poll.Id);
            Assert.False(await _db.Polls.AnyAsync());
        }

        [Fact]
        public async Task DeleteManyAsync_DeletesAllOrNone()
        {
            var first = await SaveAsync("a");
            var second = await SaveAsync("b");
            var foreign = await SaveAsync("c", OtherApp);

            // One id belongs to OtherApp, so the call fails with the not-found message, and the
            // final check shows that "a" was not deleted either.
            var error = await Assert.ThrowsAsync<ArgumentException>(() => _service.DeleteManyAsync(App, new[] { first.Id, foreign.Id }));
            Assert.Equal(IPollRepository.Message_NotFound, error.Message);
            Assert.True(await _service.DeleteManyAsync(App, new[] { second.Id }));
            Assert.Equal(new[] { "a", "c" }, await _db.Polls.AsNoTracking().OrderBy(p => p.Name).Select(p => p.Name).ToListAsync());
        }

        [Fact]
        public async Task ConvertToModel_CountsVotesVotersAndAttendees()
        {
            var poll = await SaveAsync("Lunch", App, "Soup", "Rice", "Bread");
            (poll.StartDate, poll.EndDate) = (DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1));
            var choices = poll.ChoiceObjs;
            var (alice, bob) = (Guid.NewGuid(), Guid.NewGuid());
            // Soup has summary 2 and voters alice and bob, Rice has summary 1 and voter alice,
            // Bread has nothing; the relations are published now and in two days.
            _db.AddRange(
                new RateSummaryEntity { ApplicationId = App, ObjectId = choices[0].Id, NumberOfRate = 2 },
                new RateSummaryEntity { ApplicationId = App, ObjectId = choices[1].Id, NumberOfRate = 1 },
                new RateDetailEntity { ApplicationId = App, ObjectId = choices[0].Id, CreatedByUserId = alice },
                new RateDetailEntity { ApplicationId = App, ObjectId = choices[0].Id, CreatedByUserId = bob },
                new RateDetailEntity { ApplicationId = App, ObjectId = choices[1].Id, CreatedByUserId = alice },
                new ObjectRelationEntity { ApplicationId = App, PrimaryId = poll.ObjectId.ToString(), PublishOnDate = DateTime.Now },
                new ObjectRelationEntity { ApplicationId = App, PrimaryId = poll.ObjectId.ToString(), PublishOnDate = DateTime.Now.AddDays(2) });
            await _db.SaveChangesAsync();
            var factory = new PollModelFactory(new RateSummaryRepository(_db), new RateDetailsRepository(_db), new ObjectRelationRepository(_db));

            var model = await factory.ConvertToModel(App, poll);
            // Alice voted on two choices, yet the voter count is 2, so each user counts once
            // across choices.
            Assert.Equal(2, model.TotalUsersVoted);
            // Only one of the two relations counts; the other is published after EndDate.
            Assert.Equal(1, model.TotalUsersAttendees);
            Assert.Equal(new[] { 2, 1, 0 }, model.ChoiceObjs!.Select(c => c.TotalVote));
            // Soup's voter ids must be exactly alice and bob, in any order.
            Assert.Equivalent(new Guid?[] { alice, bob }, model.ChoiceObjs[0].UserIds, strict: true);
            await Assert.ThrowsAsync<ArgumentNullException>(() => factory.ConvertToModel(App, null!));
        }
    }
}
