using System.Linq.Dynamic.Core;
using GALREVAN.Framework.Business;
using Microsoft.EntityFrameworkCore;

namespace GALREVAN.Framework.DB.Extensions
{
    public static class QueryableExtensions
    {
        /// <summary>
        /// Orders by a sort list such as "-CreatedOnDate,Name" ('-' for descending) and returns page currentPage (from 1).
        /// </summary>
        public static async Task<Pagination<T>> GetPagedAsync<T>(this IQueryable<T> query, int currentPage, int pageSize, string sort)
        {
            var ordering = string.Join(",", sort.Split(',').Select(field => field.StartsWith('-') ? field[1..] + " desc" : field));
            var totalRecords = await query.CountAsync();
            var items = await query.OrderBy(ordering).Skip((currentPage - 1) * pageSize).Take(pageSize).ToListAsync();
            return new Pagination<T> { Items = items, TotalRecords = totalRecords };
        }
    }
}
