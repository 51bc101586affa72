/*
 * Poll row whose choices and metadata are stored as JSON text columns. The NotMapped properties
 * parse or write that text on every access, so each get returns a new list: changing that list in
 * place leaves ChoiceJson untouched, and only assigning a list back stores it.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json;
using GALREVAN.RatingService.Models.Polls;

namespace GALREVAN.Communication.Entities
{
    public class PollEntity
    {
        public Guid Id { get; set; }
        public Guid ApplicationId { get; set; }
        public string? Code { get; set; }
        public string? Name { get; set; }
        public string? Title { get; set; }
        public string? Type { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public bool IsActive { get; set; }
        public Guid ObjectId { get; set; }
        public string? PollType { get; set; }
        public int MaxNumberOfChoice { get; set; }
        /// <summary>
        /// The "[]" default lets a poll saved with no choices read back as an empty list.
        /// </summary>
        public string ChoiceJson { get; set; } = "[]";
        public string? MetadataJson { get; set; }
        public DateTime CreatedOnDate { get; set; }
        public Guid? CreatedByUserId { get; set; }
        public DateTime LastModifiedOnDate { get; set; }
        public Guid? LastModifiedByUserId { get; set; }

        [NotMapped]
        public List<Choice> ChoiceObjs
        {
            // A stored JSON null deserializes to null, which ?? turns into an empty list.
            get => JsonSerializer.Deserialize<List<Choice>>(ChoiceJson, JsonSerializerOptionConstants.DefaultOption) ?? new List<Choice>();
            set => ChoiceJson = JsonSerializer.Serialize(value, JsonSerializerOptionConstants.JavaScriptEncoderOption);
        }

        [NotMapped]
        public Dictionary<string, object>? MetadataObj
        {
            // A null column gives null without parsing; values are typed object, so they come back
            // as JsonElement rather than their original types.
            get => MetadataJson == null ? null : JsonSerializer.Deserialize<Dictionary<string, object>>(MetadataJson, JsonSerializerOptionConstants.DefaultOption);
            set => MetadataJson = value == null ? null : JsonSerializer.Serialize(value, JsonSerializerOptionConstants.JavaScriptEncoderOption);
        }
    }
}
