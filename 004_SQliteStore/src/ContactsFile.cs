/*
 * Keeps contact records in a local SQLite file, partitioned by a source string, so callers can
 * read a source's snapshot, sync a full list against it, change one contact, or delete contacts.
 * The constructor opens the file through GetConnection, which checks the schema version and
 * replaces the file with an empty one when the check fails. Every public operation runs in its own
 * ReadCommitted transaction on the shared connection m_conn. An operation that throws is rolled
 * back, counted in m_nFailureCount and reported as false, and Reinit reopens the file and clears
 * that count.
 */
using EvroTro.Tracing;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Data.SQLite;
using System.Data;
using EvroTro.CAS.Api;
using EvroTro.CAS.Api.ContactUpload;

namespace SQliteStore
{
    /// <summary>
    /// Holds one open SQLite connection per file; callers should check IsBad before using the data
    /// methods, because they all dereference m_conn.
    /// </summary>
    class ContactsFile
    {
        /// <summary>
        /// Raising this number makes every existing file fail CheckDBFormat, so GetConnection
        /// deletes it and creates an empty one in the new format.
        /// </summary>
        private const int CONTACTS_VERSION = 2; // Contacts db file format version

        /// <summary>
        /// Incremented once per caught exception in the data methods. Only Reinit resets it, so
        /// Failed stays true after one error until the connection is rebuilt.
        /// </summary>
        private int m_nFailureCount; 

        /// <summary>
        /// Null when GetConnection could not create a valid file, and after Close; IsBad reports
        /// exactly that state.
        /// </summary>
        private SQLiteConnection m_conn;
        private string m_sFilename = "";

        /// <summary>
        /// An exception from the first Open inside GetConnection is not caught there and leaves
        /// this constructor. A failed recreate does not throw but leaves m_conn null.
        /// </summary>
        public ContactsFile(String sFilename)
        {
            m_sFilename = sFilename;
            m_conn = GetConnection(sFilename, CONTACTS_VERSION);
        }

        /// <summary>
        /// True once any data operation has hit an exception since construction or the last Reinit.
        /// </summary>
        public bool Failed()
        {
            return m_nFailureCount > 0;
        }

        public string Filename
        {
            get
            {
                return m_sFilename;
            }
        }

        // returns false if we failed to connect to DB
        public bool Reinit()
        {
            // The old connection is closed before GetConnection runs, so the check, delete and
            // recreate steps there can replace the same file.
            if (m_conn != null)
            {
                m_conn.Close();
                m_conn = null;
            }
            m_conn = GetConnection(m_sFilename, CONTACTS_VERSION);
            m_nFailureCount = 0;
            return m_conn != null;
        }

        /// <summary>
        /// Always returns true; calling it again after the connection is already null does nothing.
        /// </summary>
        public bool Close()
        {
            if (m_conn != null)
            {
                m_conn.Close();
                m_conn = null;
            }
            return true;
        }

        /// <summary>
        /// Reflects only whether a connection object exists, not whether earlier operations failed;
        /// that is what Failed reports.
        /// </summary>
        public bool IsBad()
        {
            return m_conn == null;
        }
        
        /// <summary>
        /// Accepts a file only when VersionTable exists, its smallest Version equals
        /// nRequiredVersion, and a Contacts table exists. Any exception, including one from a
        /// brand-new empty file, yields false rather than propagating.
        /// </summary>
        private static bool CheckDBFormat(SQLiteConnection conn, int nRequiredVersion)
        {
            try
            {
                using (SQLiteCommand cmd = new SQLiteCommand())
                {
                cmd.Connection = conn;
                // COUNT(*) comes back from SQLite as a 64-bit integer, which is why each result is
                // cast to long before comparing.
                cmd.CommandText = "select count(*) from sqlite_master where name='VersionTable';";
                Object oRes = cmd.ExecuteScalar();

                if ((long)oRes != 1)
                {
                    ShoreTrace.TraceLn("CheckDBFormat no version table");
                    return false;
                }

                // With an empty VersionTable, MIN returns null, the cast to long throws, and the
                // catch below reports false. Example: a stored version of 1 against a required
                // version of 2 fails this check.
                cmd.CommandText = "select MIN(Version) from VersionTable;";
                oRes = cmd.ExecuteScalar();
                if ((long)oRes != nRequiredVersion)
                {
                    ShoreTrace.TraceLn("CheckDBFormat wrong version");
                    return false;
                }

                // The Contacts table is checked last, so a file with a correct version row but no
                // Contacts table is still rejected and rebuilt.
                cmd.CommandText = "select count(*) from sqlite_master where name='Contacts';";
                oRes = cmd.ExecuteScalar();
                if ((long)oRes != 1)
                {
                    ShoreTrace.TraceLn("CheckDBFormat no Contacts table");
                    return false;
                }

                return true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and turned into false, so GetConnection treats an
                // unreadable file like one in the wrong format.
                ShoreTrace.TraceLn("ERROR: CheckDBFormat exception " + ex);
                return false;
            }
        }

        /// <summary>
        /// Builds the schema in a fresh file. It writes the version row that CheckDBFormat later
        /// looks for, then drops and recreates Contacts. The connection is opened and closed here,
        /// independent of the caller's connection.
        /// </summary>
        private static bool CreateDBFile(string sFilename, int nRequiredVersion)
        {
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + sFilename + ";Version=3;"))
            {
                SQLiteCommand cmd = new SQLiteCommand();
                conn.Open();
                // All DDL runs in one transaction, so a failure partway leaves no version row and
                // the next CheckDBFormat rejects the file again.
                using (SQLiteTransaction trans = conn.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
                {
                    cmd.Transaction = trans;
                    cmd.Connection = conn;
                    try
                    {
                        cmd.CommandText = "CREATE TABLE VersionTable (Version INTEGER);";
                        cmd.ExecuteNonQuery();

                        // nRequiredVersion is an int, so concatenating it into the SQL text gives
                        // a plain number literal.
                        cmd.CommandText = "INSERT INTO VersionTable VALUES(" + nRequiredVersion + ");";
                        cmd.ExecuteNonQuery();

                        // The drop runs before the create so the statement sequence also works if
                        // a Contacts table already exists in the file.
                        cmd.CommandText = sDropTable;
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = sCreateTable;
                        cmd.ExecuteNonQuery();
                        
                        // Commit all the DDL command inside a Transaction
                        trans.Commit();

                        return true;
                    }
                    catch (Exception ex)
                    {
                        // Rollback is followed by the finally block, which closes the connection
                        // before the using statement disposes it.
                        trans.Rollback();
                        ShoreTrace.TraceLn("ERROR: CreateDBFile exception " + ex);
                        return false;
                    }
                    finally 
                    {
                        conn.Close();
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns an open connection to a file that passes CheckDBFormat, or null when recreating
        /// the file failed. A format failure deletes the file, so all stored contacts are lost in
        /// that case.
        /// </summary>
        private static SQLiteConnection GetConnection(String sFilename, int nCustomVersion)
        {
           
            // Opening creates the file if it does not exist; the new empty file then fails
            // CheckDBFormat and takes the recreate path.
            SQLiteConnection conn = new SQLiteConnection("Data Source=" + sFilename + ";Version=3;");
            conn.Open();

            // 1. Check if database has been upgraded.
            // 2. If not, delete the DB file.
            // 3. Create DB file if not exist
            if (!CheckDBFormat(conn, nCustomVersion))
            {
                // The connection must be closed before File.Delete so the file is not held open
                // while it is removed and rebuilt.
                conn.Close();
                File.Delete(sFilename);
                if (!CreateDBFile(sFilename, nCustomVersion))
                {
                    ShoreTrace.TraceLn("Error opening file " + sFilename);
                    return null;
                }
                // The same connection object is reopened on the same connection string, now
                // pointing at the newly created file.
                conn.Open();
            }

            return conn;
        }


        /// <summary>
        /// Returns every row for sSource together with the earliest and latest row timestamps.
        /// Start and end are compared with Timestamp.IsBefore and IsAfter rather than as plain
        /// strings. Returns false, with whatever rows were read so far, when an exception occurs.
        /// </summary>
        public bool GetContacts(string sSource, out string sTimestampStart, out string sTimestampEnd, out List<EvroTro.CAS.Api.ContactUpload.ContactData> contacts)
        {
            contacts = new List<EvroTro.CAS.Api.ContactUpload.ContactData>();
            sTimestampStart = "";
            sTimestampEnd = "";

            using (SQLiteCommand cmd = new SQLiteCommand())
            {
                SQLiteParameter sourceParam = new SQLiteParameter();
                sourceParam.Value = sSource;

                // The parameter is positional (?), so only the order of Parameters.Add matters,
                // not any name.
                using (SQLiteTransaction trans = m_conn.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
                {
                    cmd.Transaction = trans;
                    cmd.Connection = m_conn;
                    try
                    {
                        cmd.CommandText = "SELECT * FROM Contacts WHERE Source = ?;";
                        cmd.Parameters.Add(sourceParam);

                        using (SQLiteDataReader db = cmd.ExecuteReader())
                        {
                            while (db.Read())
                            {
                                EvroTro.CAS.Api.ContactUpload.ContactData cd = ContactFromDb(db);
                                contacts.Add(cd);

                                // Each row's Timestamp is read after ContactFromDb, which does not
                                // copy it into ContactData. Example: rows stamped T2, T1, T3,
                                // where T1 is earliest per Timestamp.IsBefore and T3 latest per
                                // IsAfter, give start T1 and end T3.
                                string sTimestamp = db["Timestamp"].ToString();
                                if (sTimestampStart == "")
                                {
                                    sTimestampStart = sTimestamp;
                                }
                                else if (Timestamp.IsBefore(sTimestamp, sTimestampStart))
                                {
                                    sTimestampStart = sTimestamp;
                                }

                                if (sTimestampEnd == "")
                                {
                                    sTimestampEnd = sTimestamp;
                                }
                                else if (Timestamp.IsAfter(sTimestamp, sTimestampEnd))
                                {
                                    sTimestampEnd = sTimestamp;
                                }


                            }

                            // With no rows for the source, both outputs still get a value. The end
                            // is the current formatted time and the start is set equal to it, so
                            // callers never receive empty strings on success.
                            if (sTimestampEnd == "")
                            {
                                sTimestampEnd = Timestamp.CurrTimeFormatted(true);
                            }
                            if (sTimestampStart == "")
                            {
                                sTimestampStart = sTimestampEnd;
                            }

                            db.Close();
                            trans.Commit();

                            return true;
                        }
                    }
                    catch (Exception ex)
                    {
                        m_nFailureCount++;
                        trans.Rollback();
                        ShoreTrace.TraceLn("ERROR: exception in GetContacts: " + ex);
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Counts rows matching both source and ContactId. An exception also returns false, so a
        /// false result means either not present or failed; check Failed to tell the two apart.
        /// </summary>
        public bool CheckContactById(string sSource, string sContactID)
        {

            using (SQLiteCommand cmd = new SQLiteCommand())
            {
                SQLiteParameter sourceParam = new SQLiteParameter();
                SQLiteParameter contactIDParam = new SQLiteParameter();
                using (SQLiteTransaction trans = m_conn.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
                {
                    cmd.Transaction = trans;
                    cmd.Connection = m_conn;

                    sourceParam.Value = sSource;
                    contactIDParam.Value = sContactID;

                    try
                    {
                        cmd.CommandText = "SELECT COUNT(*) FROM Contacts WHERE Source = ? AND ContactId = ?;";
                        cmd.Parameters.Add(sourceParam);
                        cmd.Parameters.Add(contactIDParam);
                        Object oRet = cmd.ExecuteScalar();

                        trans.Commit();
                        // Any count above zero counts as present, so duplicate rows for the same
                        // pair still give true.
                        return (long)oRet > 0;
                    }
                    catch (Exception ex)
                    {
                        m_nFailureCount++;
                        trans.Rollback();
                        ShoreTrace.TraceLn("ERROR: exception in CheckContactById: " + ex);
                        return false;
                    }
                }
            }
        }



        /// <summary>
        /// Overwrites Timestamp on every row of the source. It returns true even when no rows
        /// match, because the affected row count is not checked.
        /// </summary>
        public bool SetTimestamp(string sSource, string sTimestamp)
        {
            using (SQLiteCommand cmd = new SQLiteCommand())
            {
                SQLiteParameter timestampParam = new SQLiteParameter();
                timestampParam.Value = sTimestamp;
                SQLiteParameter sourceParam = new SQLiteParameter();
                sourceParam.Value = sSource;

                using (SQLiteTransaction trans = m_conn.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
                {
                    cmd.Transaction = trans;
                    cmd.Connection = m_conn;

                    try
                    {
                        cmd.CommandText = "UPDATE Contacts SET Timestamp = ? WHERE Source = ?;";
                        cmd.Parameters.Add(timestampParam);
                        cmd.Parameters.Add(sourceParam);
                        // The parameters were added in the order Timestamp then Source, matching
                        // the two ? marks in the statement.
                        cmd.ExecuteNonQuery();
                        trans.Commit();
                        ShoreTrace.TraceLn("SetTimestamp to: " + sTimestamp);
                    }
                    catch (Exception ex)
                    {
                        m_nFailureCount++;
                        trans.Rollback();
                        ShoreTrace.TraceLn("ERROR: exception in SetTimestamp: " + ex);
                        ShoreTrace.TraceLn("ERROR: SetTimestamp failed. Timestamp: " + sTimestamp);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Removes the row or rows matching sSource and cd.m_sContactId. Only the id is taken from
        /// cd; its other fields are used just for the log line. A missing contact still returns
        /// true.
        /// </summary>
        public bool DeleteContact(string sSource, EvroTro.CAS.Api.ContactUpload.ContactData cd)
        {
            using (SQLiteCommand cmd = new SQLiteCommand())
            {
                using (SQLiteTransaction trans = m_conn.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
                {
                    cmd.Transaction = trans;
                    cmd.Connection = m_conn;

                    try
                    {
                        SQLiteParameter sourceParam = new SQLiteParameter();
                        sourceParam.Value = sSource;
                        SQLiteParameter contactIDParam = new SQLiteParameter();
                        // Only the ContactId and source decide which rows are deleted, so every
                        // duplicate of the pair is removed together.
                        contactIDParam.Value = cd.m_sContactId;

                        cmd.CommandText = "DELETE FROM Contacts WHERE Source = ? AND ContactId = ?;";
                        cmd.Parameters.Add(sourceParam);
                        cmd.Parameters.Add(contactIDParam);
                        cmd.ExecuteNonQuery();
                        trans.Commit();
                        ShoreTrace.TraceLn("DeleteContact succeeded for: " + cd.GetLoggableString());
                        return true;

                    }
                    catch (Exception ex)
                    {
                        m_nFailureCount++;
                        trans.Rollback();
                        ShoreTrace.TraceLn("ERROR: DeleteContact failed. Contact: " + cd.GetLoggableString());
                        ShoreTrace.TraceLn("EXCEPION: " + ex);
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Empties one source's partition and leaves the rows of other sources untouched.
        /// </summary>
        public bool DeleteAllContacts(string sSource)
        {
            using (SQLiteCommand cmd = new SQLiteCommand())
            {
                using (SQLiteTransaction trans = m_conn.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
                {
                    cmd.Transaction = trans;
                    cmd.Connection = m_conn;

                    try
                    {
                        SQLiteParameter sourceParam = new SQLiteParameter();
                        sourceParam.Value = sSource;

                        cmd.CommandText = "DELETE FROM Contacts WHERE Source = ?;";
                        cmd.Parameters.Add(sourceParam);
                        cmd.ExecuteNonQuery();
                        trans.Commit();
                        ShoreTrace.TraceLn("DeleteAllContacts succeeded.");
                        return true;

                    }
                    catch (Exception ex)
                    {
                        m_nFailureCount++;
                        trans.Rollback();
                        ShoreTrace.TraceLn("ERROR: DeleteAllContacts failed.");
                        ShoreTrace.TraceLn("EXCEPION: " + ex);
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Syncs one source to the full list in contacts, using the Status column as a mark. All
        /// rows are first set to 0, each listed contact is set to 1 by update, insert or
        /// status-only update, and rows still at 0 are then deleted. Example: stored A, B, C and
        /// incoming A unchanged, B changed, D new gives A status only, B updated, D inserted, C
        /// deleted, and a return of true. Returns true only when something changed and commits all
        /// steps together; on an exception it rolls back and returns false.
        /// </summary>
        public bool UpdateContacts(string sSource, string sTimestamp, List<EvroTro.CAS.Api.ContactUpload.ContactData> contacts)
        {
            // to speed up UpdateContacts, using individual commands to avoid the reiteration of SQL statements
            SQLiteCommand cmd = new SQLiteCommand();
            // The insert and update commands keep their SQL text and parameter slots across the
            // loop, and only their values are refilled per contact by AddNewRecord and
            // UpdateRecord.
            SQLiteCommand cmdInsert = new SQLiteCommand();
            SQLiteCommand cmdUpdate = new SQLiteCommand();
            SQLiteCommand cmdUpdateStatus = new SQLiteCommand();

            try
            {
                SQLiteParameter sourceParam = new SQLiteParameter();
                SQLiteParameter contactIDParam = new SQLiteParameter();
                SQLiteParameter timestampParam = new SQLiteParameter();


                using (SQLiteTransaction trans = m_conn.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
                {
                    cmd.Transaction = trans;
                    cmd.Connection = m_conn;

                    cmdInsert.Transaction = trans;
                    cmdInsert.Connection = m_conn;
                    // sInsertCmd and sUpdateCmd each have exactly numberOfColumns placeholders,
                    // which the loop below creates as empty positional slots.
                    cmdInsert.CommandText = sInsertCmd;

                    cmdUpdate.Transaction = trans;
                    cmdUpdate.Connection = m_conn;
                    cmdUpdate.CommandText = sUpdateCmd;

                    cmdUpdateStatus.Transaction = trans;
                    cmdUpdateStatus.Connection = m_conn;

                    // adding parameters to cmdInsert and cmdUpdate
                    // the order of insert and update must be the same
                    for (int i = 0; i < numberOfColumns; ++i)
                    {
                        // The slots have no names, so AddNewRecord and UpdateRecord must assign
                        // them in the exact order of the ? marks in their SQL text.
                        cmdInsert.Parameters.Add(new SQLiteParameter());
                        cmdUpdate.Parameters.Add(new SQLiteParameter());
                    }

                    sourceParam.Value = sSource;
                    timestampParam.Value = sTimestamp;

                    // special command
                    cmdUpdateStatus.CommandText = "UPDATE Contacts SET Status=? WHERE ContactId=? AND Source=?;";
                    cmdUpdateStatus.Parameters.Add(new SQLiteParameter());
                    cmdUpdateStatus.Parameters.Add(new SQLiteParameter());
                    cmdUpdateStatus.Parameters.Add(new SQLiteParameter());

                    // Becomes true when any contact is inserted or changed, or when any stored
                    // contact is missing from the incoming list.
                    bool bNewDataFound = false;
                    try
                    {
                        // Mark all toBeDeleted contacts 0
                        cmd.CommandText = "UPDATE Contacts SET Status = 0 WHERE Source = ?;";
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add(sourceParam);
                        cmd.ExecuteNonQuery();

                        // contactIDParam is a shared object, so changing its Value inside the loop
                        // changes what this same command looks up on each pass.
                        cmd.CommandText = "SELECT * FROM Contacts WHERE Source = ? AND ContactId = ?;";
                        cmd.Parameters.Clear(); //reuse cmd object, so clear the parameters added to param collection last time.
                        cmd.Parameters.Add(sourceParam);
                        cmd.Parameters.Add(contactIDParam);

                        foreach (EvroTro.CAS.Api.ContactUpload.ContactData cd in contacts)
                        {
                            contactIDParam.Value = cd.m_sContactId;

                            //look for existing cd
                            using (SQLiteDataReader db = cmd.ExecuteReader())
                            {
                                // Both outcomes are read before the reader closes, because
                                // IsSameData reads the current row and the later writes run on the
                                // same connection and transaction.
                                bool bFound = db.Read();
                                bool bEqual = bFound ? IsSameData(db, cd) : false;
                                db.Close();

                                if (bFound)
                                {
                                    if (bEqual)
                                    {// found but no change. only change the status flag
                                        // Only Status becomes 1 here, so an unchanged row keeps
                                        // its old timestamp unless the final step below restamps
                                        // the source.
                                        UpdateRecordStatus(cmdUpdateStatus, sSource, sTimestamp, 1, cd); 
                                    }
                                    else
                                    {//found but changed
                                        bNewDataFound = true;
                                        // A changed contact gets all its fields, the new timestamp
                                        // and status 1 written in one UPDATE matched by ContactId
                                        // and source.
                                        UpdateRecord(cmdUpdate, sSource, sTimestamp, 1, cd);
                                    }
                                }
                                else
                                {//not found 
                                    bNewDataFound = true;
                                    // New contacts are inserted already at status 1, so the delete
                                    // below does not remove them.
                                    AddNewRecord(cmdInsert, sSource, sTimestamp, 1, cd);
                                }
                            }
                        }

                        // With no inserts or changes, a row still at 0 is a stored contact absent
                        // from the incoming list. Its removal is itself a change, so it makes the
                        // result true. Example: stored A, B, C and incoming A and B unchanged
                        // gives a count of 1 and a result of true.
                        if (!bNewDataFound)
                        {
                            cmd.CommandText = "SELECT count(*) FROM Contacts WHERE Source = ? AND Status = 0;";
                            cmd.Parameters.Clear(); 
                            cmd.Parameters.Add(sourceParam);
                            Object oRet = cmd.ExecuteScalar();
                            if ((long)oRet > 0)
                            {
                                bNewDataFound = true;
                            }
                        }
                        // Delete the ones status is still 0 and bring next timestamp
                        cmd.CommandText = "DELETE FROM Contacts WHERE Source = ? AND Status = 0;";
                        // This delete always runs. After it only status 1 rows of the source
                        // remain.
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add(sourceParam);
                        cmd.ExecuteNonQuery();

                        // After any change, every remaining row of the source gets sTimestamp and
                        // Status returns to 0, the resting value that the next sync's marking step
                        // and UpdateContact both assume.
                        if (bNewDataFound)
                        {// UpdateContacts that modified the contacts and snapshot timestamp will be updated
                            cmd.CommandText = "UPDATE Contacts SET Status = 0, Timestamp = ? WHERE Source = ?;";
                            cmd.Parameters.Clear();
                            cmd.Parameters.Add(timestampParam);
                            cmd.Parameters.Add(sourceParam);
                            cmd.ExecuteNonQuery();
                        }
                        else
                        {
                            // With no change, timestamps are left as they were and only Status
                            // goes back to 0.
                            cmd.CommandText = "UPDATE Contacts SET Status = 0 WHERE Source = ?;";
                            cmd.Parameters.Clear();
                            cmd.Parameters.Add(sourceParam);
                            cmd.ExecuteNonQuery();
                        }


                        trans.Commit();
                        ShoreTrace.TraceLn(string.Format("UpdateContacts succeeded. New data: {0}. Timestamp: {1}", bNewDataFound, sTimestamp));
                        // False here means the commit succeeded but the stored data already
                        // matched the list; the catch below also returns false, so Failed tells
                        // the two apart.
                        return bNewDataFound;
                    }
                    catch (Exception ex)
                    {
                        // The rollback undoes the Status changes too, so no rows are left at 1
                        // after a failed sync.
                        m_nFailureCount++;
                        trans.Rollback();
                        ShoreTrace.TraceLn(string.Format("UpdateContacts failed. Timestamp: {0}", sTimestamp));
                        ShoreTrace.TraceLn("EXCEPTION:" + ex);
                        return false;
                    }
                }
            }
            finally
            {
                // The four commands are created outside a using block, so this finally is what
                // disposes them on every return path.
                cmd.Dispose();
                cmdInsert.Dispose();
                cmdUpdate.Dispose();
                cmdUpdateStatus.Dispose();
            }
        }

        /// <summary>
        /// Writes a single contact with Status 0, inserting it when no row matches source and
        /// ContactId and updating it otherwise. Returns false when the stored row already matches
        /// per IsSameData, and also on failure. Unlike UpdateContacts, it never deletes other rows
        /// or restamps the rest of the source.
        /// </summary>
        public bool UpdateContact(string sSource, string sTimestamp, EvroTro.CAS.Api.ContactUpload.ContactData cd)
        {
            using (SQLiteCommand cmd = new SQLiteCommand())
            {
                SQLiteParameter sourceParam = new SQLiteParameter();
                sourceParam.Value = sSource;
                SQLiteParameter contactIDParam = new SQLiteParameter();
                contactIDParam.Value = cd.m_sContactId;

                using (SQLiteTransaction trans = m_conn.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
                {
                    cmd.Transaction = trans;
                    cmd.Connection = m_conn;
                    try
                    {
                        cmd.CommandText = "SELECT * FROM Contacts WHERE Source = ? AND ContactId = ?;";
                        cmd.Parameters.Add(sourceParam);
                        cmd.Parameters.Add(contactIDParam);

                        bool bFound = false;

                        using (SQLiteDataReader db = cmd.ExecuteReader())
                        {

                            // Only the first matching row is compared, so with duplicate rows for
                            // a pair only that one decides whether the call counts as a duplicate.
                            if (db.Read())
                            {
                                if (IsSameData(db, cd))
                                {// Nothing new
                                    ShoreTrace.TraceLn(string.Format("UpdateContact for: {0} ignored:duplicate.", cd.GetLoggableString(), sTimestamp));
                                    return false;
                                }
                                
                                bFound = true;
                            }
                        }

                        // The reader is closed by this point, so the same command object can be
                        // reused for the write with new SQL text.
                        if (bFound)
                        { // Hey, found the contact, change it only
                            cmd.CommandText = sUpdateCmd;
                            for (int i = 0; i < numberOfColumns; ++i)
                            {
                                cmd.Parameters.Add(new SQLiteParameter());
                            }
                            // Status 0 is written directly because a standalone change has no
                            // mark-and-sweep step to reset it afterwards.
                            UpdateRecord(cmd, sSource, sTimestamp, 0, cd);
                        }
                        else
                        {
                            cmd.CommandText = sInsertCmd;
                            for (int i = 0; i < numberOfColumns; ++i)
                            {
                                cmd.Parameters.Add(new SQLiteParameter());
                            }
                            AddNewRecord(cmd, sSource, sTimestamp, 0, cd);
                        }


                        trans.Commit();
                        ShoreTrace.TraceLn(string.Format("UpdateContact succeeded for: {0}. Timestamp: {1}", cd.GetLoggableString(), sTimestamp));
                        return true;
                    }
                    catch (Exception ex)
                    {
                        m_nFailureCount++;
                        trans.Rollback();
                        ShoreTrace.TraceLn(string.Format("ERROR: UpdateContact failed for: {0}. Timestamp: {1}", cd.GetLoggableString(), sTimestamp));
                        ShoreTrace.TraceLn("EXCEPTION:" + ex);
                        return false;
                    }
                }
            }
        }
        /// <summary>
        /// Encodes the contact points as a JSON array of arrays. The first inner array is the
        /// header of names "addr" and "field", and each later one holds one point's address and
        /// field number. Example: one point with address a and field value 2 gives
        /// [["addr","field"],["a",2]].
        /// </summary>
        private string BuildContactPointsJson(EvroTro.CAS.Api.ContactUpload.ContactData cd)
        {
            Jayrock.Json.JsonArray jArr = new Jayrock.Json.JsonArray();
            Jayrock.Json.JsonArray jItems = new Jayrock.Json.JsonArray();
            // ReconstructCPs reads items back by these two names, so renaming them here requires
            // the same change there.
            jItems.Put("addr");
            jItems.Put("field");
            jArr.Add(jItems);

            foreach (ContactPoint cp in cd.ContactPoints)
            {
                Jayrock.Json.JsonArray jItems2 = new Jayrock.Json.JsonArray();
                jItems2.Put(cp.m_sAddress);
                // The field enum is stored as its integer value and cast back to FieldPriorityEnum
                // when read.
                jItems2.Put((int)cp.m_eField);
                jArr.Add(jItems2);
            }
            return jArr.ToString();
        }

        /// <summary>
        /// Fills the parameters of sInsertCmd by position: 0 is ContactId, 7 the ContactPoints
        /// JSON, 14 Timestamp, 15 Source and 16 Status. The command must already hold
        /// numberOfColumns parameters, and this executes it.
        /// </summary>
        private void AddNewRecord(SQLiteCommand cmd, string sSource, string sTimestamp, int nStatus, EvroTro.CAS.Api.ContactUpload.ContactData cd)
        {
            int nIdx = 0;
            cmd.Parameters[nIdx++].Value = cd.m_sContactId;
            cmd.Parameters[nIdx++].Value = cd.m_s1stName;
            cmd.Parameters[nIdx++].Value = cd.m_sLastName;
            cmd.Parameters[nIdx++].Value = cd.m_sMidName;

            cmd.Parameters[nIdx++].Value = cd.m_sCompany;
            cmd.Parameters[nIdx++].Value = cd.m_sCategories;
            cmd.Parameters[nIdx++].Value = cd.m_sDepartment;

            cmd.Parameters[nIdx++].Value = BuildContactPointsJson(cd);

            cmd.Parameters[nIdx++].Value = cd.m_sTitle;
            cmd.Parameters[nIdx++].Value = cd.m_sStreet;
            cmd.Parameters[nIdx++].Value = cd.m_sCity;
            cmd.Parameters[nIdx++].Value = cd.m_sState;
            cmd.Parameters[nIdx++].Value = cd.m_sCountry;
            cmd.Parameters[nIdx++].Value = cd.m_sPostalCode;

            // In the insert, Timestamp, Source and Status come last, in the same order as the last
            // three names in the INSERT column list.
            cmd.Parameters[nIdx++].Value = sTimestamp;
            cmd.Parameters[nIdx++].Value = sSource;
            cmd.Parameters[nIdx++].Value = nStatus;

            cmd.ExecuteNonQuery();

        }

        /// <summary>
        /// Fills sUpdateCmd by position. Fields start at 0 with FirstName, then come Timestamp at
        /// 13 and Status at 14, and the WHERE values ContactId at 15 and Source at 16. The order
        /// differs from AddNewRecord because ContactId is a match key here, not a set value.
        /// </summary>
        private void UpdateRecord(SQLiteCommand cmd, string sSource, string sTimestamp, int nStatus , EvroTro.CAS.Api.ContactUpload.ContactData cd)
        {
            int nIdx = 0;

            cmd.Parameters[nIdx++].Value = cd.m_s1stName;
            cmd.Parameters[nIdx++].Value = cd.m_sLastName;
            cmd.Parameters[nIdx++].Value = cd.m_sMidName;

            cmd.Parameters[nIdx++].Value = cd.m_sCompany;
            cmd.Parameters[nIdx++].Value = cd.m_sCategories;
            cmd.Parameters[nIdx++].Value = cd.m_sDepartment;

            cmd.Parameters[nIdx++].Value = BuildContactPointsJson(cd);

            cmd.Parameters[nIdx++].Value = cd.m_sTitle;
            cmd.Parameters[nIdx++].Value = cd.m_sStreet;
            cmd.Parameters[nIdx++].Value = cd.m_sCity;
            cmd.Parameters[nIdx++].Value = cd.m_sState;
            cmd.Parameters[nIdx++].Value = cd.m_sCountry;
            cmd.Parameters[nIdx++].Value = cd.m_sPostalCode;
            // Timestamp and Status sit between the data fields and the WHERE values, matching
            // their place in the SET list of sUpdateCmd.
            cmd.Parameters[nIdx++].Value = sTimestamp;
            cmd.Parameters[nIdx++].Value = nStatus;
            // These last two values fill WHERE ContactId=? AND Source=?, so they choose which rows
            // are rewritten.
            cmd.Parameters[nIdx++].Value = cd.m_sContactId;
            cmd.Parameters[nIdx++].Value = sSource;

            cmd.ExecuteNonQuery();

        }


        /// <summary>
        /// Sets only Status for the row matched by ContactId and source; sTimestamp is accepted but
        /// not assigned to any parameter.
        /// </summary>
        private void UpdateRecordStatus(SQLiteCommand cmd, string sSource, string sTimestamp, int nStatus, EvroTro.CAS.Api.ContactUpload.ContactData cd)
        {
            int nIdx = 0;
            cmd.Parameters[nIdx++].Value = nStatus;
            cmd.Parameters[nIdx++].Value = cd.m_sContactId;
            cmd.Parameters[nIdx++].Value = sSource;

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Builds a ContactData from the reader's current row and compares it with IsEqual.
        /// Timestamp, Source and Status are not copied by ContactFromDb, so they take no part in
        /// the comparison. The reader must be positioned on a row.
        /// </summary>
        private bool IsSameData(SQLiteDataReader db, EvroTro.CAS.Api.ContactUpload.ContactData cd)
        {
            return ContactFromDb(db).IsEqual(cd);
        }

        /// <summary>
        /// Used only by CreateDBFile, right before sCreateTable.
        /// </summary>
        private static string sDropTable = "drop table if exists Contacts";
        /// <summary>
        /// Single contacts are addressed by the pair Source and ContactId, and the table declares
        /// no key or index. SQLite does not enforce the VARCHAR lengths, so longer values are
        /// stored as given.
        /// </summary>
        private static string sCreateTable = "CREATE TABLE Contacts (" +
  "ContactId VARCHAR(40)," +
  "FirstName VARCHAR(40)," +
  "LastName VARCHAR(40)," +
  "MiddleName VARCHAR(40)," +
  "Company VARCHAR(40)," +
  "Categories VARCHAR(40)," +
  "Department VARCHAR(40)," +
  "ContactPoints VARCHAR(400)," +
  "Title VARCHAR(40)," +
  "Street VARCHAR(40)," +
  "City VARCHAR(40)," +
  "State VARCHAR(40)," +
  "Country VARCHAR(40)," +
  "PostalCode VARCHAR(10)," +
  "Timestamp CHAR(20)," +
  "Source VARCHAR(10)," +
  "Status INTEGER);";

        /// <summary>
        /// The 17 column names and 17 ? marks must stay in the order AddNewRecord assigns them.
        /// </summary>
        private static string sInsertCmd = "INSERT INTO Contacts (" +
  "ContactId, " +
  "FirstName, " +
  "LastName, " +
  "MiddleName, " +
  "Company, " +
  "Categories, " +
  "Department, " +
  "ContactPoints, " +
  "Title, " +
  "Street, " +
  "City, " +
  "State, " +
  "Country, " +
  "PostalCode, " +
  "Timestamp, " +
  "Source, " +
  "Status) VALUES(" +
  "?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?" +
  ");";

        /// <summary>
        /// Fifteen SET values followed by two WHERE values make the 17 slots that UpdateRecord
        /// fills and numberOfColumns counts.
        /// </summary>
        private static string sUpdateCmd = "UPDATE Contacts SET " +
  "FirstName=?, " +
  "LastName=?, " +
  "MiddleName=?, " +
  "Company=?, " +
  "Categories=?, " +
  "Department=?, " +
  "ContactPoints=?, " +
  "Title=?, " +
  "Street=?, " +
  "City=?, " +
  "State=?, " +
  "Country=?, " +
  "PostalCode=?, " +
  "Timestamp=?, " +
  "Status=? " +
  "WHERE ContactId=? AND Source=?;";

        /// <summary>
        /// The slot count for both sInsertCmd and sUpdateCmd. Adding a column means updating this,
        /// both SQL strings, sCreateTable, AddNewRecord, UpdateRecord and ContactFromDb together.
        /// </summary>
        static int numberOfColumns = 17;

        /// <summary>
        /// Reads columns by name, so the column order returned by SELECT * does not matter. Null
        /// column values become empty strings through DBNull.ToString.
        /// </summary>
        EvroTro.CAS.Api.ContactUpload.ContactData ContactFromDb(SQLiteDataReader db)
        {
            EvroTro.CAS.Api.ContactUpload.ContactData cd = new EvroTro.CAS.Api.ContactUpload.ContactData();
            // Each field is copied as text, so the comparison in IsSameData sees stored values as
            // strings.
            cd.m_sContactId = db["ContactId"].ToString();
            cd.m_s1stName = db["FirstName"].ToString();
            cd.m_sMidName = db["MiddleName"].ToString();
            cd.m_sLastName = db["LastName"].ToString();

            cd.m_sCompany = db["Company"].ToString();
            cd.m_sCategories = db["Categories"].ToString();
            cd.m_sDepartment = db["Department"].ToString();
            cd.m_sDepartment = db["Department"].ToString();

            cd.m_sTitle = db["Title"].ToString();
            cd.m_sStreet = db["Street"].ToString();
            cd.m_sCity = db["City"].ToString();
            cd.m_sState = db["State"].ToString();
            cd.m_sCountry = db["Country"].ToString();
            cd.m_sPostalCode = db["PostalCode"].ToString();

            // Contact points are rebuilt last from the JSON written by BuildContactPointsJson,
            // through AddContactPoint on the new object.
            ReconstructCPs(cd, db["ContactPoints"].ToString());

            return cd;
        }

        /// <summary>
        /// Turns the stored JSON back into contact points and adds each one to cdDb in stored
        /// order.
        /// </summary>
        void ReconstructCPs(EvroTro.CAS.Api.ContactUpload.ContactData cdDb, string sJsonCP)
        {
            Jayrock.Json.JsonArray jArr = Jayrock.Json.Conversion.JsonConvert.Import(sJsonCP) as Jayrock.Json.JsonArray;
            // Text that does not parse to a JSON array adds no contact points and leaves the
            // contact otherwise intact.
            if (jArr == null) return;
            // Items are read by the names "addr" and "field", the header row that
            // BuildContactPointsJson writes first.
            foreach (JsonDictionaryItem jItems in new JsonDictionary(jArr))
            {
                string sAddress = jItems.GetString("addr");
                int eField = jItems.GetInt("field");
                cdDb.AddContactPoint(new EvroTro.CAS.Api.ContactUpload.ContactPoint(sAddress, (EvroTro.CAS.Definitions.FieldPriorityEnum)eField));
            }
        }
    }
}
