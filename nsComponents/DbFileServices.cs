namespace nsComponents {
  using System;
  using System.Data;
  using System.IO;
  using System.Security.Cryptography;

  using nsCommon;
  using nsDB;
  using nsAppObjects;

  /// <summary>
  /// SERVICEs for DB_FILEs (meta_file)
  /// </summary>
  public static class DbFileServices {
    /*  examples:

      FILE -ulozenie datoteky
        int newId = nsComponents.DbFileServices.UploadFileToDatabase(@"D:\xy\zxc.docx");

      FILE -porovnanie verzie v database a lokalnej
        if( nsComponents.DbFileServices.CheckFileHash(923473, fileContent) ) { }    // vracia TRUE ak je rovnaky a FALSE ak nie je
    */

    /// <summary>
    /// SERVICE -UploadFileToDatabase (content from byte[] instance)
    /// </summary>
    /// <param name="fileContent">File content as byte[]</param>
    /// <param name="fileName">File name returned from database</param>
    /// <returns>int: meta_file.tb.id of file</returns>
    public static int UploadFileToDatabase(byte[] fileContent, string fileName) {
      try {
        // The id comes from the sequence before the insert. It is written into fileid and reused
        // as the hash-check id and the cache key.
        int id = DB.GetSeqNextValue("fileid", "meta_file");
        DataTable ftab = DB.GetEmptyData("meta_file");

        // WARNING: pri PgUpdate cez OleDB provider je potrebny PK ! inak sa nizasi updatne !
        ftab.PrimaryKey = new System.Data.DataColumn[] { ftab.Columns["fileid"] };

        DataRow row = ftab.NewRow();
        row["fileid"] = id;
        row["filename"] = fileName;
        row["content"] = fileContent;
        // VALID_FROM & LAST_CHANGE
        row["validfrom"] = DB.SystemDateTime;
        // A new row starts with lastchange equal to validfrom.
        row["lastchange"] = row["validfrom"];
        // CURRENT USER ID in CREATED_BY
        row["createdbyfk"] = Access.CurrentUserId;
        row["changedbyfk"] = Access.CurrentUserId;

        ftab.Rows.Add(row);
        DB.UpdateTable(ftab);

        // +++ VERIFY: md5 vs PGMD5
        if (!CheckFileHash(id, fileContent))
          return -1;

        // enroll into FilesCache
        AppData.FilesCache[id] = fileContent;

        // An id is returned only after the database hash matches the uploaded bytes. On a
        // mismatch, -1 is returned and the bytes are not cached.
        return id;
      }
      catch (Exception ex) {
        throw new Exception("Chyba pri ukladaní obsahu súboru do databázy.\n\n" + ex.Message);
      }
    }

    /// <summary>
    /// SERVICE -UploadFileToDatabase (content read from file)
    /// </summary>
    /// <param name="file">File to be uploaded</param>
    /// <returns>int: meta_file.tb.id of file</returns>
    public static int UploadFileToDatabase(string file) {
      try {
        // <open>
        using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
          // The whole file is read in one call. Convert.ToInt32 throws OverflowException for files
          // longer than Int32.MaxValue bytes.
          using (BinaryReader br = new BinaryReader(new BufferedStream(fs))) {
            // -UploadFileToDatabase
            return DbFileServices.UploadFileToDatabase(br.ReadBytes(Convert.ToInt32(fs.Length)), Path.GetFileName(file));
          }
        }
      }
      catch (Exception ex) {
        throw new Exception("Chyba pri ukladaní súboru do databázy.\n\n" + ex.Message);
      }
    }

    /// <summary>
    /// SERVICE -DownloadFileFromDatabase (no save on HDD)
    /// </summary>
    /// <param name="fileId">File ID.</param>
    /// <returns>File downloaded to byte[]</returns>
    public static byte[] DownloadFileFromDatabase(int fileId) {
      return DownloadFileFromDatabase(fileId, true);
    }
    public static byte[] DownloadFileFromDatabase(int fileId, bool useCache) {
      try {
        // With useCache false, the database is always queried and the bytes are returned without
        // touching the cache. With true, a cached entry is reused and a fetched one is stored
        // first.
        if (!useCache || !AppData.FilesCache.ContainsKey(fileId)) {
          DataTable fcont = DB.GetDataTableFromSql("select content from " + DB.LoginWithQuotes + ".meta_file_valid_view where fileid = " + fileId);

          // bytea 'hexadecimal' format !!! needs cast as byte[]
          if (fcont.Rows.Count == 1) {
            // Exactly one row is expected. Zero rows or several rows throw instead.
            byte[] fb = (byte[])fcont.Rows[0]["content"];

            if (useCache) {
              // enroll into FilesCache
              AppData.FilesCache[fileId] = fb;
            }
            else
              return fb;
          }
          else if (fcont.Rows.Count > 1) {
            throw new Exception("Bolo nájdených viacero súborov s daným ID");
          }
          else {
            throw new Exception("Súbor s daným ID neexistuje");
          }
        }

        // -RETURN
        return AppData.FilesCache[fileId];
      }
      catch (Exception ex) {
        throw new Exception("Chyba pri sťahovaní súboru z databázy (ID súboru = " + fileId + ")\n\n" + ex.Message);
      }
    }

    /// <summary>
    /// SERVICE -DownloadFileFromDatabase (with save on HDD)
    /// </summary>
    /// <param name="fileId">File ID</param>
    /// <param name="fileName">File name on HDD</param>
    /// <returns>File name (string) onto HDD</returns>
    public static string DownloadFileFromDatabase(int fileId, string fileName) {
      return DownloadFileFromDatabase(fileId, fileName, true);
    }
    public static string DownloadFileFromDatabase(int fileId, string fileName, bool useCache) {
      try {
        // filecontent to be saved as bytea
        byte[] fb = DownloadFileFromDatabase(fileId, useCache);

        // FileMode.Create overwrites an existing file of the same name.
        using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write)) {
          // buffered WRITER
          using (BinaryWriter w = new BinaryWriter(new BufferedStream(fs))) {
            w.Write(fb, 0, fb.Length);
            w.Flush();
            w.Close();
            fs.Close();

            // -RETURN
            return fileName;
          }
        }
      }
      catch (Exception ex) {
        throw new Exception("Chyba pri sťahovaní súboru z databázy a jeho ukladaní na disk (ID súboru = " + fileId + ")\n\n" + ex.Message);
      }
    }

    /// <summary>
    /// SERVICE -DownloadFileFromDatabaseToTempDir (into nsCommon.ThisApplication.TempDataPath (HDD temp))
    /// </summary>
    /// <param name="fileId">File ID</param>
    /// <param name="destinationFileName">File name on HDD returned from database</param>
    /// <returns>File name with whole path (string full path filename) onto HDD</returns>
    public static string DownloadFileFromDatabaseToTempDir(int fileId, string destinationFileName) {
      return DownloadFileFromDatabaseToTempDir(fileId, destinationFileName, true, true);
    }
    public static string DownloadFileFromDatabaseToTempDir(int fileId, string destinationFileName, bool useCache, bool readOnly = true) {
      try {
        string destFullPath = string.Empty,
               destFile = string.Empty,
               destFileWithoutExt = string.Empty,
               destExt = string.Empty;
        string temp = ThisApplication.TempDataPath;
        int i = 0;

        // temp path + prirodzene meno/ext suboru
        destFullPath = temp + destinationFileName;
        // For example, temp "C:\T\" with "a.docx" gives the base "C:\T\a" and the extension
        // ".docx". Names that are taken become "C:\T\a (1).docx", "C:\T\a (2).docx" and so on.
        destFileWithoutExt = Path.GetDirectoryName(destFullPath) + "\\" + Path.GetFileNameWithoutExtension(destFullPath);
        destFile = destFullPath;
        destExt = Path.GetExtension(destFullPath);

        while (true) {
          FileAttributes currentAttribs;
          try {
            if (File.Exists(destFile)) {
              // CHECK FOR READ-ONLY
              currentAttribs = File.GetAttributes(destFile);
              // Read-only is cleared so an existing file can be overwritten. The attributes are
              // put back below only when the file is locked and a new name is tried.
              if ((currentAttribs & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                File.SetAttributes(destFile, (currentAttribs & ~(FileAttributes.ReadOnly)));
            }
            else {
              break;
            }
          }
          catch (UnauthorizedAccessException) {
            i++;
            destFile = destFileWithoutExt + " (" + i + ")" + destExt;
            continue;
          }

          // An existing file that is not locked is reused and overwritten in place.
          if (!Common.IsFileLocked(destFile))
            break;

          // restore with proper attribs
          File.SetAttributes(destFile, currentAttribs);

          i++;
          destFile = destFileWithoutExt + " (" + i + ")" + destExt;
        }

        // With readOnly set, the downloaded copy is marked read-only. A later download to the same
        // name clears the flag again in the loop above.
        DownloadFileFromDatabase(fileId, destFile, useCache);

        // ONLY FOR READING THE DOCUMENT
        if (readOnly)
          File.SetAttributes(destFile, FileAttributes.ReadOnly);

        // -RETURN
        return destFile;
      }
      catch (Exception ex) {
        throw new Exception("Chyba pri sťahovaní súboru do TEMP adresára.\n\n" + ex.Message);
      }
    }

    /// <summary>
    /// SERVICE -CheckFileHash
    /// </summary>
    /// <param name="id">POZOR !!! ID POSIELAME Z SQL a preto TOTO MUSI BYT INT32</param>
    /// <param name="pgByteA">file content to be checked with "pg_bytea" in database</param>
    /// <returns>true, if it is same...</returns>
    public static bool CheckFileHash(int id, byte[] pgByteA) {
      try {
        // "md5" (pgsql >= 8.1.0) && "encode(md5(pg_bytea), 'hex')" in the past...
        string row = DB.GetFirstValueFromSql("select md5(content) from " + DB.LoginWithQuotes + ".meta_file_valid_view where fileid = " + id).ToString().ToLower();

        // The database hash is lowercased hex. An empty result means no valid row exists for this
        // id.
        if (string.IsNullOrEmpty(row))
          throw new Exception("Súbor s daným ID neexistuje");

        using (MD5 md5Hash = MD5.Create()) {
          // Compute the hash of the content.
          byte[] data = md5Hash.ComputeHash(pgByteA);

          // BitConverter produces "0A-1B-..."; stripping the dashes and lowercasing gives the same
          // form as the database md5.
          string sBuilder = BitConverter.ToString(data);    // Convert the byte array to hexadecimal string.
          sBuilder = sBuilder.Replace("-", "");

          // -RETURN
          return sBuilder.ToLower().Equals(row);
        }
      }
      catch (Exception ex) {
        throw new Exception("Chyba pri kontrole lokálnej verzie súboru s verziou v databáze.\n\n" + ex.Message);
      }
    }

    /// <summary>
    /// Get FILENAME info by GID
    /// </summary>
    /// <param name="id">ID containing FILENAME info</param>
    /// <returns>FILENAME string</returns>
    public static string GetFileName(int id) {
      try {
        // filename
        return (string)(DB.GetFirstValueFromSql("select filename from " + DB.LoginWithQuotes + ".meta_file_valid_view where fileid = " + id));
      }
      catch (Exception ex) {
        throw new Exception("Chyba pri zisťovaní mena súboru.\n\n" + ex.Message);
      }
    }
  }
}
