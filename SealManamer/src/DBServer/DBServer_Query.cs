/*
 * Read-only lookups for browsing records: paged note lists, export lists, a single note, its
 * attached file entries, and one file's stored bytes. Each call opens its own SealDataAccess and
 * passes the store's result straight back, turning any exception into a logged null.
 */
using SealManamer.Helper;
using SqliteData;
using SqliteData.Model;
using System;

namespace SealManamer.DBServer
{
    public class DBServer_Query
    {
        public static SealNotePagingDataModel[] GetNoteList(SealPagingModel model)
        {
            try
            {
                SealDataAccess access = new SealDataAccess();
                return access.SealNotePaging(model);
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return null;
            }
        }
        /// <summary>
        /// Takes the same paging model as GetNoteList but reads through GetSealRecords instead of
        /// SealNotePaging.
        /// </summary>
        public static SealNotePagingDataModel[] GetExportList(SealPagingModel model)
        {
            try
            {
                SealDataAccess access = new SealDataAccess();
                return access.GetSealRecords(model);
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return null;
            }
        }
        public static SealNoteModel GetSealNoteModelByNoteId(string noteid)
        {
            try
            {
                SealDataAccess access = new SealDataAccess();
                return access.GetSealNote(noteid);
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return null;
            }
        }
        public static SealFileModel[] GetSealFileModelByNoteId(string noteid)
        {
            try
            {
                SealDataAccess access = new SealDataAccess();
                return access.GetSealFile(noteid);
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return null;
            }
        }
        /// <summary>
        /// The argument is a file id passed straight to GetFile; DeatilInfo calls this with
        /// SealFileDoc.FileId to fetch the bytes it opens.
        /// </summary>
        public static SealFileDataModel GetSealFileDataModelByNoteId(string fid)
        {
            try
            {
                SealDataAccess access = new SealDataAccess();
                return access.GetFile(fid);
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return null;
            }
        }
    }
}
