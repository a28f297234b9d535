/*
 * Adds extension methods that pass Npgsql parameter collections to the DB helpers for moving,
 * copying and cloning parameters.
 */
using Npgsql;

namespace nsDB
{
    public static class NpgsqlParameterCollectionExtensions
    {
        public static void MoveTo(this NpgsqlParameterCollection fromCollection, NpgsqlParameterCollection toCollection) => DB.MoveParameters(fromCollection, toCollection);
        public static void CopyTo(this NpgsqlParameterCollection fromCollection, NpgsqlParameterCollection toCollection) => DB.CopyParameters(fromCollection, toCollection);
        /// <summary>
        /// Gets a collection from DB.newNpgsqlParameterCollection and copies the parameters into
        /// it, so the source is not passed to MoveParameters.
        /// </summary>
        public static NpgsqlParameterCollection Clone(this NpgsqlParameterCollection fromCollection)
        {
            var toCollection = DB.newNpgsqlParameterCollection;
            fromCollection.CopyTo(toCollection);
            return toCollection;
        }
    }
}
