/*
 * Stores FaultCodeInfo records in a SQLite database through sqlite-net's async connection, exposed
 * as one shared instance via Singleton. Init must complete before any other method, because it
 * opens the connection and creates the table, and until then the connection field is null. The
 * remaining methods count, read, save or delete single rows, or clear the whole table.
 */
using SQLite;
using System;
using System.Collections.Generic;
using SelneVio.Platform.Helpers;

namespace SelneVio.Platform.FaultCodes
{
    public class FaultCodeTextsDatabase : Singleton<FaultCodeTextsDatabase>
    {
        public static readonly int DatabaseVersion = 2;

        private SQLiteAsyncConnection database;

        /// <summary>
        /// CreateTableAsync creates the table if needed, so Init also works on an existing database
        /// file.
        /// </summary>
        public async System.Threading.Tasks.Task Init(string dbPath)
        {
            database = new SQLiteAsyncConnection(dbPath);
            await database.CreateTableAsync<FaultCodeInfo>();
        }

        public System.Threading.Tasks.Task<int> FaultCodesCount()
        {
            return database.Table<FaultCodeInfo>().CountAsync();
        }

        public System.Threading.Tasks.Task<List<FaultCodeInfo>> GetItemsAsync()
        {
            return database.Table<FaultCodeInfo>().ToListAsync();
        }

        public System.Threading.Tasks.Task<FaultCodeInfo> GetItemAsync(int id)
        {
            // Resolves to null when no row has that ID.
            return database.Table<FaultCodeInfo>().Where(i => i.ID == id).FirstOrDefaultAsync();
        }

        /// <summary>
        /// An ID of 0 marks a record not yet stored, so it is inserted; any other ID updates the
        /// row with that key.
        /// </summary>
        public System.Threading.Tasks.Task<int> SaveItemAsync(FaultCodeInfo item)
        {
            if (item.ID != 0)
            {
                return database.UpdateAsync(item);
            }
            else
            {
                return database.InsertAsync(item);
            }
        }

        public System.Threading.Tasks.Task<int> DeleteItemAsync(FaultCodeInfo item)
        {
            return database.DeleteAsync(item);
        }


        /// <summary>
        /// Removes every row of the table named FaultCodeInfo in one SQL statement; the task yields
        /// the number of rows deleted.
        /// </summary>
        public System.Threading.Tasks.Task<int> DeleteAllAsync<T>()
        {
            var sqlDeleteAll =
                        string.Format("delete from \"{0}\"",
                                    nameof(FaultCodeInfo));
            return database.ExecuteAsync(sqlDeleteAll);

        }

    }

}
