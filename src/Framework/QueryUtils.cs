namespace GALREVAN.Framework.Common
{
    public static class QueryUtils
    {
        /// <summary>
        /// Turns a caller's sort ("-startDate,name") into property names ("-StartDate,Name").
        /// </summary>
        public static string FormatSortInput(string sort)
        {
            // Blank fields, as in "name,,-date,", are dropped and each field is trimmed, so "
            // -startDate " becomes "-StartDate".
            var fields = sort.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(field =>
                {
                    var descending = field.StartsWith('-');
                    var name = field.TrimStart('-');
                    // Only the first letter is upper-cased; a lone "-" leaves name empty, and
                    // name[0] then throws.
                    return (descending ? "-" : "") + char.ToUpperInvariant(name[0]) + name[1..];
                });
            return string.Join(",", fields);
        }
    }
}
