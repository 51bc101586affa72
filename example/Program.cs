// The library's example: wires the poll business layer on a SQLite file and runs each job once.
using GALREVAN.Communication.Business;
using GALREVAN.Communication.DB;
using GALREVAN.Communication.Entities;
using GALREVAN.FileManagementService.Business.ObjectRelations;
using GALREVAN.FileManagementService.Models;
using GALREVAN.Framework.Business;
using GALREVAN.Poll.Business;
using GALREVAN.RatingService.Models.Polls;
using Microsoft.EntityFrameworkCore;

// Creates a fresh SQLite database file in the temp folder and drives the poll service through
// saving, updating, listing, searching, finding and deleting polls, printing each outcome. Between
// the queries and the deletes it seeds ratings and an object relation for the lunch poll's
// choices, then prints the model factory's per-choice votes and totals. The service, repositories
// and factory share the one context `db` and application id `app`, so each step sees what earlier
// steps saved.
var file = Path.Combine(Path.GetTempPath(), "poll-example.db");
using var db = new CommunicationDbContext(new DbContextOptionsBuilder<CommunicationDbContext>().UseSqlite($"Data Source={file}").Options);
// The file outlives the process, so deleting it first keeps rows from an earlier run out of the
// listings and counts.
db.Database.EnsureDeleted();
db.Database.EnsureCreated();
var service = new PollService(new PollRepository(db));
var app = Guid.NewGuid();
var actor = new RequestUser { UserId = Guid.NewGuid() };

// Each choice gets its own Id and the poll its own ObjectId; assigning ChoiceObjs serializes them
// into ChoiceJson, so "Breakfast" stores "[]".
PollEntity NewPoll(string name, params string[] choices) =>
    new PollEntity { Name = name, ObjectId = Guid.NewGuid(), ChoiceObjs = choices.Select(c => new Choice { Id = Guid.NewGuid(), Name = c }).ToList() };
var lunch = await service.SaveAsync(app, NewPoll("Lunch", "Phở", "Rice"), actor);
var dinner = await service.SaveAsync(app, NewPoll("Dinner", "Soup"), actor);
var breakfast = await service.SaveAsync(app, NewPoll("Breakfast"), actor);
lunch.Title = "What's for lunch?";
// The tests expect a save with an Id that already exists in `app` to update that poll.
await service.SaveAsync(app, lunch, actor);
Console.WriteLine($"Saved 3 polls, updated: {(await service.FindAsync(app, lunch.Id))!.Title}");

var all = await service.GetAllAsync(app, new PollQueryModel { Sort = "name" });
Console.WriteLine($"Listed {all.TotalRecords}: {string.Join(", ", all.Items.Select(p => p.Name))}");
// Lower-case "phở" is expected to find "Lunch" through its choice "Phở", since the tests show
// case-insensitive matching on choice text.
var found = await service.GetAllAsync(app, new PollQueryModel { ListTextSearch = new List<string> { "phở" } });
Console.WriteLine($"Search 'phở': {string.Join(", ", found.Items.Select(p => p.Name))}");
Console.WriteLine($"Find an unknown id: {(await service.FindAsync(app, Guid.NewGuid()))?.Name ?? "null"}");
try
{
    // An id that matches no poll is expected to raise ArgumentException, which the catch prints.
    await service.DeleteAsync(Guid.NewGuid());
}
catch (ArgumentException e)
{
    Console.WriteLine($"Delete an unknown id: {e.Message}");
}

// Choices come back in NewPoll order, so index 0 is "Phở" and 1 is "Rice".
var (pho, rice) = (lunch.ChoiceObjs[0].Id, lunch.ChoiceObjs[1].Id);
var (alice, bob) = (Guid.NewGuid(), Guid.NewGuid());
// Seeds two voters for "Phở" and one for "Rice", with matching summary counts, and links the lunch
// poll's ObjectId, as a string, to a relation published now.
db.AddRange(
    new RateSummaryEntity { ApplicationId = app, ObjectId = pho, NumberOfRate = 2 },
    new RateSummaryEntity { ApplicationId = app, ObjectId = rice, NumberOfRate = 1 },
    new RateDetailEntity { ApplicationId = app, ObjectId = pho, CreatedByUserId = alice },
    new RateDetailEntity { ApplicationId = app, ObjectId = pho, CreatedByUserId = bob },
    new RateDetailEntity { ApplicationId = app, ObjectId = rice, CreatedByUserId = bob },
    new ObjectRelationEntity { ApplicationId = app, PrimaryId = lunch.ObjectId.ToString(), PublishOnDate = DateTime.Now });
await db.SaveChangesAsync();
var factory = new PollModelFactory(new RateSummaryRepository(db), new RateDetailsRepository(db), new ObjectRelationRepository(db));
var model = await factory.ConvertToModel(app, lunch);
foreach (var choice in model.ChoiceObjs!)
{
    Console.WriteLine($"  {choice.Name}: {choice.TotalVote} votes by {string.Join(", ", choice.UserIds)}");
}
Console.WriteLine($"Result: {model.TotalUsersVoted} users voted, {model.TotalUsersAttendees} attended");

await service.DeleteAsync(breakfast.Id);
// All three polls belong to `app`, so after both deletes the listing should count 0.
await service.DeleteManyAsync(app, new[] { lunch.Id, dinner.Id });
Console.WriteLine($"Deleted 1, then 2: {(await service.GetAllAsync(app, new PollQueryModel())).TotalRecords} left");
