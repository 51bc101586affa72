/*
 * One page of items, plus the number of records that matched before paging.
 */
namespace GALREVAN.Framework.Business
{
    public class Pagination<T>
    {
        public List<T> Items { get; set; } = new List<T>();
        public int TotalRecords { get; set; }
    }
}
