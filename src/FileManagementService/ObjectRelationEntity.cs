/*
 * Ties an object, held as the string form of its id, to a publish time.
 */
namespace GALREVAN.FileManagementService.Models
{
    public class ObjectRelationEntity
    {
        public Guid Id { get; set; }
        public Guid ApplicationId { get; set; }
        public string? PrimaryId { get; set; }
        public DateTime PublishOnDate { get; set; }
    }
}
