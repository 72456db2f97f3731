/*
 * Keeps a SQLite table of contacts in one file, with each row keyed by ContactId plus a Source
 * string, and brings it in line with contact lists that callers supply. The constructor and Reinit
 * both go through GetConnection, which checks the file's schema and version and rebuilds the file
 * from scratch when either check fails. The resulting connection is shared by every public data
 * method; each runs in its own ReadCommitted transaction and increments a failure counter when it
 * throws. UpdateContacts performs a full sync using the Status column as a transient mark, and any
 * change stamps the source's rows with a new Timestamp that GetContacts later reports as a range.
 * Contact points are stored as JSON text in one column and rebuilt on read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SQLite;
using EvroTro;

using EvroTro.Tracing;
using EvroTro.CAS.Api;
using EvroTro.CAS.Api.PDU;
using EvroTro.CAS.Api.ContactUpload;
using EvroTro.CAS.Definitions;
using Jayrock.Json.Conversion;
using Jayrock.Json;

namespace SQliteStore
{
    /// <summary>
    /// Wraps one open SQLite connection to a contacts file; a null connection (see IsBad) means
    /// opening or rebuilding the file failed. The public data methods dereference the connection
    /// before their try blocks, so callers should check IsBad first.
    /// </summary>
    class ContactsFile
    {
        private static string sDropTable = "drop table if exists Contacts";
        /// <summary>
        /// Status is only a scratch flag for UpdateContacts (0 = not yet seen in this sync, 1 =
        /// seen) and is back to 0 once a sync commits. ContactPoints holds the JSON text built by
        /// BuildContactPointsJson.
        /// </summary>
        private static string sCreateTable = "CREATE TABLE Contacts (ContactId VARCHAR(40),FirstName VARCHAR(40),LastName VARCHAR(40),MiddleName VARCHAR(40),Company VARCHAR(40),Categories VARCHAR(40),Department VARCHAR(40),ContactPoints VARCHAR(400),Title VARCHAR(40),Street VARCHAR(40),City VARCHAR(40),State VARCHAR(40),Country VARCHAR(40),PostalCode VARCHAR(10),Timestamp CHAR(20),Source VARCHAR(10),Status INTEGER);";
        /// <summary>
        /// Placeholders are positional, so AddNewRecord must fill parameters in exactly this column
        /// order; the 17 columns match numberOfColumns.
        /// </summary>
        private static string sInsertCmd = "INSERT INTO Contacts (ContactId, FirstName, LastName, MiddleName, Company, Categories, Department, ContactPoints, Title, Street, City, State, Country, PostalCode, Timestamp, Source, Status) VALUES(?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?);";
        /// <summary>
        /// Fifteen SET values come first, then the two WHERE keys, giving 17 positional parameters
        /// in the order UpdateRecord assigns them. Source itself is never changed by an update.
        /// </summary>
        private static string sUpdateCmd = "UPDATE Contacts SET FirstName=?, LastName=?, MiddleName=?, Company=?, Categories=?, Department=?, ContactPoints=?, Title=?, Street=?, City=?, State=?, Country=?, PostalCode=?, Timestamp=?, Status=? WHERE ContactId=? AND Source=?;";
        /// <summary>
        /// Parameter count needed by both sInsertCmd and sUpdateCmd. UpdateContacts and
        /// UpdateContact create this many empty parameters before AddNewRecord or UpdateRecord
        /// index into them, so adding a column means changing both statements, this count and both
        /// fill methods.
        /// </summary>
        private static int numberOfColumns = 17;
        /// <summary>
        /// Written to VersionTable when a file is created. CheckDBFormat rejects any file whose
        /// lowest stored version differs, which makes GetConnection delete and recreate it, so
        /// raising this value discards existing contact data.
        /// </summary>
        private const int CONTACTS_VERSION = 2;


        /// <summary>
        /// Counts exceptions caught by the public data methods since construction or the last
        /// Reinit; Failed reports whether it is non-zero.
        /// </summary>
        private int m_nFailureCount;
        private SQLiteConnection m_conn;
        private string m_sFilename = "";


        public ContactsFile(string sFilename)
        {
            m_sFilename = sFilename;
            // May store null if the file could not be rebuilt; IsBad exposes that.
            m_conn = GetConnection(sFilename, CONTACTS_VERSION);
        }

        public bool Failed
        {
            get { return m_nFailureCount > 0; }
        }

        public string Filename
        {
            get { return m_sFilename; }
        }

        /// <summary>
        /// Drops the current connection, reruns the format check or rebuild, and clears the failure
        /// count. Returns false if no usable connection could be opened; an exception thrown by
        /// Open inside GetConnection is not caught here.
        /// </summary>
        public bool Reinit()
        {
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
        /// Returns true in every case; after this call IsBad is true until Reinit succeeds.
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
        /// True after Close, or when GetConnection returned null.
        /// </summary>
        public bool IsBad
        {
            get { return (m_conn == null) ? true : false; }
        }

        // Verifies that the table we're using is there and has the right
        // format and version.
        private static bool CheckDBFormat(SQLiteConnection conn, int nRequiredVersion)
        {
            // One command is reused for all three queries; ExecuteScalar returns COUNT(*) as a
            // long, hence the casts. Any exception, including a failed cast, ends in false, which
            // GetConnection treats as a file that must be rebuilt.
            try
            {

                using (SQLiteCommand cmd = new SQLiteCommand())
                {
                cmd.Connection = conn;

                cmd.CommandText = "select count(*) from sqlite_master where name='VersionTable';";
                Object result = cmd.ExecuteScalar();
                long nCount = (long)result;
                if (nCount != 1)
                {
                    ShoreTrace.TraceLn("CheckDBFormat no version table");
                    return false;
                }

                // MIN picks the lowest version if the table holds several rows. An empty
                // VersionTable yields NULL, the cast to long then throws, and the catch below
                // reports false.
                cmd.CommandText = "select MIN(Version) from VersionTable;";
                result = cmd.ExecuteScalar();
                long nVersion = (long)result;
                if (nVersion != nRequiredVersion)
                {
                    ShoreTrace.TraceLn("CheckDBFormat wrong version");
                    return false;
                }


                // Check that the Contacts table exists.

                cmd.CommandText = "select count(*) from sqlite_master where name='Contacts';";
                result = cmd.ExecuteScalar();
                nCount = (long)result;
                if (nCount != 1)
                {
                    ShoreTrace.TraceLn("CheckDBFormat no Contacts table");
                    return false;
                }

                return true;
                }
            }
            catch (Exception e)
            {
                ShoreTrace.TraceLn("ERROR: CheckDBFormat exception " + e);
                return false;
            }
        }

        /// <summary>
        /// Builds a fresh file on its own connection: a VersionTable holding one row with
        /// nRequiredVersion, then the Contacts table. Both are created in one transaction, so a
        /// failure leaves neither committed. The connection is closed in finally, and the result
        /// only says whether the commit happened.
        /// </summary>
        private static bool CreateDBFile(string sFilename, int nRequiredVersion)
        {
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + sFilename + ";Version=3;"))
            {
                SQLiteCommand cmd = new SQLiteCommand();

                conn.Open();
                using (SQLiteTransaction trans = conn.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    cmd.Transaction = trans;
                    cmd.Connection = conn;

                    try
                    {
                        cmd.CommandText = "CREATE TABLE VersionTable (Version INTEGER);";
                        cmd.ExecuteNonQuery();
                        // nRequiredVersion is an int, so concatenating it into the SQL text yields
                        // a plain integer literal.
                        cmd.CommandText = "INSERT INTO VersionTable VALUES(" + nRequiredVersion + ");";
                        cmd.ExecuteNonQuery();

                        cmd.CommandText = sDropTable;
                        cmd.ExecuteNonQuery();

                        cmd.CommandText = sCreateTable;
                        cmd.ExecuteNonQuery();

                        trans.Commit();
                        return true;
                    }
                    catch (Exception e)
                    {
                        trans.Rollback();
                        ShoreTrace.TraceLn("ERROR: CreateDBFile exception " + e);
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
        /// Opens the file and keeps it only if CheckDBFormat accepts it. Otherwise it closes the
        /// connection, deletes the file (so all stored contacts are lost), builds a new file with
        /// CreateDBFile and reopens the same connection object on it. Returns null only when the
        /// rebuild fails; an exception from Open is not caught here.
        /// </summary>
        private static SQLiteConnection GetConnection(string sFilename, int nCustomVersion)
        {
            SQLiteConnection conn = new SQLiteConnection("Data Source=" + sFilename + ";Version=3;");
            conn.Open();
            if (!CheckDBFormat(conn, nCustomVersion))
            {
                conn.Close();

                // The old file has to be gone first, because an existing VersionTable would make
                // CreateDBFile's CREATE TABLE fail and roll back. File.Delete does not throw when
                // the file is absent, so a brand-new path also gets here safely.
                System.IO.File.Delete(sFilename);

                if (!CreateDBFile(sFilename, nCustomVersion))
                {
                    EvroTro.Tracing.ShoreTrace.TraceLn("Error opening file " + sFilename);
                    return null;
                }
                conn.Open();
            }

            return conn;
        }


        #region Interface Methods

        /// <summary>
        /// Returns every row for sSource, plus the earliest and latest Timestamp among them as
        /// ordered by Timestamp.IsBefore and IsAfter. For example, rows stamped t2, t1, t3 in that
        /// order give a start of t1 and an end of t3. On an exception it returns false, and the
        /// list keeps whatever rows had been read before the failure.
        /// </summary>
        public bool GetContacts(string sSource, out string sTimestampStart, out string sTimestampEnd, out List<ContactData> contacts)
        {
            contacts = new List<ContactData>();
            sTimestampStart = "";
            sTimestampEnd = "";

            using (SQLiteCommand cmd = new SQLiteCommand())
            {
                SQLiteParameter pLdapServer = new SQLiteParameter();
                pLdapServer.Value = sSource;

                using (SQLiteTransaction trans = m_conn.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    cmd.Transaction = trans;
                    cmd.Connection = m_conn;

                    try
                    {
                        cmd.CommandText = "SELECT * FROM Contacts WHERE Source = ?;";
                        cmd.Parameters.Add(pLdapServer);

                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                ContactData cd = ContactFromDb(reader);
                                contacts.Add(cd);

                                // Read straight from the row because ContactFromDb does not copy
                                // Timestamp into the ContactData.
                                string sTimestamp = reader["Timestamp"].ToString();
                                if (sTimestampStart == "")
                                {
                                    sTimestampStart = sTimestamp;
                                }
                                else
                                {
                                    if (Timestamp.IsBefore(sTimestamp, sTimestampStart)) sTimestampStart = sTimestamp;
                                }

                                if (sTimestampEnd == "")
                                {
                                    sTimestampEnd = sTimestamp;
                                }
                                else
                                {
                                    if (Timestamp.IsAfter(sTimestamp, sTimestampEnd)) sTimestampEnd = sTimestamp;
                                }
                            }


                            // if we get no records back, we still need to return a valid TimeStamp that can be 
                            // passed back to the Replica. Our recrods can go away by being deleted by a user
                            // on the client side, in which case we will never hear about it again, but we still
                            // need to move forward and get new records.
                            if (sTimestampEnd == "")
                            {
                                sTimestampEnd = Timestamp.CurrTimeFormatted(true);
                            }
                            // Start copies end, so an empty result still yields a zero-width range
                            // at the current time rather than two empty strings.
                            if (sTimestampStart == "")
                            {
                                sTimestampStart = sTimestampEnd;
                            }

                            reader.Close();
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
        /// True when at least one row matches the Source and ContactId pair. A database error also
        /// returns false, so only Failed distinguishes "absent" from "could not check".
        /// </summary>
        public bool CheckContactById(string sSource, string sContactID)
        {
            using (SQLiteCommand cmd = new SQLiteCommand())
            {
                SQLiteParameter pLdapServer = new SQLiteParameter();
                SQLiteParameter pContactID = new SQLiteParameter();
                using (SQLiteTransaction trans = m_conn.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    cmd.Transaction = trans;
                    cmd.Connection = m_conn;

                    pLdapServer.Value = sSource;
                    pContactID.Value = sContactID;
                    try
                    {
                        cmd.CommandText = "SELECT COUNT(*) FROM Contacts WHERE Source = ? AND ContactId = ?;";
                        cmd.Parameters.Add(pLdapServer);
                        cmd.Parameters.Add(pContactID);

                        Object result = cmd.ExecuteScalar();
                        trans.Commit();
                        return (((long)result) > 0) ? true : false;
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
        /// Overwrites the Timestamp of every row of sSource in one statement and leaves other
        /// sources untouched. Errors are only traced and counted, so the caller learns of them only
        /// through Failed.
        /// </summary>
        public void SetTimestamp(string sSource, string sTimestamp)
        {
            using (SQLiteCommand cmd = new SQLiteCommand())
            {
                using (SQLiteTransaction trans = m_conn.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    cmd.Transaction = trans;
                    cmd.Connection = m_conn;

                    try
                    {
                        SQLiteParameter pTimestamp = new SQLiteParameter();
                        pTimestamp.Value = sTimestamp;
                        SQLiteParameter pSource = new SQLiteParameter();
                        pSource.Value = sSource;

                        cmd.CommandText = "UPDATE Contacts SET Timestamp = ? WHERE Source = ?;";
                        cmd.Parameters.Add(pTimestamp);
                        cmd.Parameters.Add(pSource);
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
                    }
                }
            }
        }


        /// <summary>
        /// Removes the row keyed by sSource and cd's ContactId; apart from logging, that id is the
        /// only thing read from cd. Returns true once the statement commits, even when no row
        /// matched.
        /// </summary>
        public bool DeleteContact(string sSource, ContactData cd)
        {
            using (SQLiteCommand cmd = new SQLiteCommand())
            {
                using (SQLiteTransaction trans = m_conn.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    cmd.Transaction = trans;
                    cmd.Connection = m_conn;

                    try
                    {
                        SQLiteParameter pSource = new SQLiteParameter();
                        pSource.Value = sSource;
                        SQLiteParameter pContactId = new SQLiteParameter();
                        pContactId.Value = cd.m_sContactId;

                        cmd.CommandText = "DELETE FROM Contacts WHERE Source = ? AND ContactId = ?;";
                        cmd.Parameters.Add(pSource);
                        cmd.Parameters.Add(pContactId);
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
        /// Clears one source only and leaves the rows of other sources. As with DeleteContact, a
        /// true result does not imply that any rows existed.
        /// </summary>
        public bool DeleteAllContacts(string sSource)
        {
            using (SQLiteCommand cmd = new SQLiteCommand())
            {
                using (SQLiteTransaction trans = m_conn.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    cmd.Transaction = trans;
                    cmd.Connection = m_conn;

                    try
                    {
                        SQLiteParameter pSource = new SQLiteParameter();
                        pSource.Value = sSource;

                        cmd.CommandText = "DELETE FROM Contacts WHERE Source = ?;";
                        cmd.Parameters.Add(pSource);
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
        /// Treats contacts as the complete current set for sSource and makes the table match it in
        /// one transaction: rows missing from the list are deleted, differing rows are rewritten
        /// and new ones are inserted. Returns true only when something changed, in which case every
        /// remaining row of the source gets sTimestamp. False means either nothing changed or the
        /// sync failed and was rolled back; Failed tells the two apart.
        /// </summary>
        public bool UpdateContacts(string sSource, string sTimestamp, List<ContactData> contacts)
        {
            // All four commands share one transaction. cmd runs the ad-hoc statements, while
            // cmdIns, cmdUpd and cmdSta are set up once with fixed parameter slots and refilled
            // for each contact.
            using (SQLiteCommand cmd = new SQLiteCommand())
            using (SQLiteCommand cmdIns = new SQLiteCommand())
            using (SQLiteCommand cmdUpd = new SQLiteCommand())
            using (SQLiteCommand cmdSta = new SQLiteCommand())

            {
                SQLiteParameter pSource = new SQLiteParameter();
                SQLiteParameter pContactId = new SQLiteParameter();
                SQLiteParameter pTimestamp = new SQLiteParameter();

                using (SQLiteTransaction trans = m_conn.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    cmd.Transaction = trans;
                    cmd.Connection = m_conn;

                    cmdIns.Transaction = trans;
                    cmdIns.Connection = m_conn;
                    cmdIns.CommandText = sInsertCmd;

                    cmdUpd.Transaction = trans;
                    cmdUpd.Connection = m_conn;
                    cmdUpd.CommandText = sUpdateCmd;

                    cmdSta.Transaction = trans;
                    cmdSta.Connection = m_conn;

                    // Creates the empty positional slots that AddNewRecord and UpdateRecord fill
                    // by index; without them Parameters[i] would be out of range.
                    for (int i = 0; i < numberOfColumns; i++)
                    {
                        cmdIns.Parameters.Add(new SQLiteParameter());
                        cmdUpd.Parameters.Add(new SQLiteParameter());
                    }

                    pSource.Value = sSource;
                    pTimestamp.Value = sTimestamp;

                    cmdSta.CommandText = "UPDATE Contacts SET Status=? WHERE ContactId=? AND Source=?;";
                    // Three slots for Status, ContactId and Source, filled by UpdateRecordStatus.
                    cmdSta.Parameters.Add(new SQLiteParameter());
                    cmdSta.Parameters.Add(new SQLiteParameter());
                    cmdSta.Parameters.Add(new SQLiteParameter());

                    bool bForceFirstChangeTimestamp = false;
                    try
                    {
                        // Marks all of the source's rows as unseen. Each contact found in the loop
                        // sets its row to 1, so any row still at 0 afterwards was not in the
                        // incoming list.
                        cmd.CommandText = "UPDATE Contacts SET Status = 0 WHERE Source = ?;";
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add(pSource);
                        cmd.ExecuteNonQuery();

                        // Sync algorithm: for each incoming record, check our SQL for a matching ContactId + Source key.
                        // For any record that already exists, see if the rest of the fields match. If they do not, the record
                        // is replaced with the new data. If the fields match exactly, or the record does not exist we set the
                        // status to 1.
                        // After all records are processed, any record with Status == 0 that was *not* processed should be
                        // deleted as we didn't receive an update for that record.
                        //
                        // Furthermore, if any records were changed or deleted, we need to record this change in a never-ending
                        // sequence number. aka Timestamp, so that consumers of this data (Outlook) can be notified of the
                        // necessary changes.

                        cmd.CommandText = "SELECT * FROM Contacts WHERE Source = ? AND ContactId = ?;";
                        // pContactId stays attached to this command and is reassigned for each
                        // contact, so the same lookup runs once per incoming record.
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add(pSource);
                        cmd.Parameters.Add(pContactId);

                        // see if we need to update or insert
                        foreach (ContactData cd in contacts)
                        {
                            pContactId.Value = cd.m_sContactId;
                            // The reader is closed before the write below, so IsSameData is
                            // evaluated while the row is still current and only the two booleans
                            // are kept.
                            SQLiteDataReader reader = cmd.ExecuteReader();
                            bool bRead = reader.Read();
                            bool bSame = (bRead) ? IsSameData(reader, cd) : false;
                            reader.Close();

                            // Worked case: stored A, B, C; incoming A unchanged, B edited, D new.
                            // A only gets Status 1, B is rewritten with Status 1, D is inserted
                            // with Status 1, and B sets the flag. C keeps Status 0 and is deleted
                            // below, then A, B and D all receive sTimestamp. A ContactId repeated
                            // in the list finds the row written earlier in this transaction, so it
                            // is not inserted twice.
                            if (bRead)
                            {
                                if (bSame)
                                {
                                    UpdateRecordStatus(cmdSta, sSource, sTimestamp, 1, cd); // unchanged record
                                }
                                else
                                {
                                    bForceFirstChangeTimestamp = true; // since we're going to do an update 
                                    UpdateRecord(cmdUpd, sSource, sTimestamp, 1, cd);
                                }
                            }
                            else
                            {
                                bForceFirstChangeTimestamp = true; // since we're goind to do an update or insert
                                AddNewRecord(cmdIns, sSource, sTimestamp, 1, cd);
                            }
                        }

                        // Reached only when every incoming contact matched an existing row
                        // unchanged, so a leftover Status 0 row is the only possible change. An
                        // empty list with stored rows lands here, and all of those rows end up
                        // deleted with true returned.
                        if (!bForceFirstChangeTimestamp)
                        {
                            cmd.CommandText = "SELECT count(*) FROM Contacts WHERE Source = ? AND Status = 0;";
                            cmd.Parameters.Clear();
                            cmd.Parameters.Add(pSource);
                            Object result = cmd.ExecuteScalar();
                            long nCount = (long)result;
                            if (nCount > 0)
                            {
                                bForceFirstChangeTimestamp = true; // since we have to delete some old records.
                            }
                        }


                        // Runs even when the count was zero, in which case it deletes nothing.
                        cmd.CommandText = "DELETE FROM Contacts WHERE Source = ? AND Status = 0;";
                        cmd.Parameters.Clear();
                        cmd.Parameters.Add(pSource);
                        cmd.ExecuteNonQuery();

                        // The stamp covers every surviving row of the source, not just the changed
                        // ones. All Status marks go back to 0 so the next sync starts clean.
                        if (bForceFirstChangeTimestamp)
                        {
                            cmd.CommandText = "UPDATE Contacts SET Status = 0, Timestamp = ? WHERE Source = ?;";
                            cmd.Parameters.Clear();
                            cmd.Parameters.Add(pTimestamp);
                            cmd.Parameters.Add(pSource);
                            cmd.ExecuteNonQuery();
                        }
                        else
                        {
                            cmd.CommandText = "UPDATE Contacts SET Status = 0 WHERE Source = ?;";
                            cmd.Parameters.Clear();
                            cmd.Parameters.Add(pSource);
                            cmd.ExecuteNonQuery();
                        }

                        trans.Commit();
                        string sTraceStatus1 = String.Format("UpdateContacts succeeded. New data: {0}. Timestamp: {1}", bForceFirstChangeTimestamp, sTimestamp);
                        ShoreTrace.TraceLn(sTraceStatus1);
                        // A true result tells the caller that sTimestamp now marks a change; when
                        // nothing changed, the stored timestamps are left as they were.
                        return bForceFirstChangeTimestamp;
                    }
                    catch (Exception ex)
                    {
                        m_nFailureCount++;
                        trans.Rollback();
                        string sTraceStatus2 = String.Format("UpdateContacts failed. Timestamp: {0}", sTimestamp);
                        ShoreTrace.TraceLn(sTraceStatus2);
                        ShoreTrace.TraceLn("EXCEPTION:" + ex);
                        return false;
                    }
                }
            }
        }


        /// <summary>
        /// Inserts or rewrites a single contact without touching the source's other rows. Returns
        /// false when the stored row already holds identical data (nothing is written) or on error.
        /// Returns true after an insert or rewrite, which stamps only this row with sTimestamp and
        /// Status 0.
        /// </summary>
        public bool UpdateContact(string sSource, string sTimestamp, ContactData cd)
        {
            using (SQLiteCommand cmd = new SQLiteCommand())
            {
                SQLiteParameter pSource = new SQLiteParameter();
                pSource.Value = sSource;
                SQLiteParameter pContactId = new SQLiteParameter();
                pContactId.Value = cd.m_sContactId;

                using (SQLiteTransaction trans = m_conn.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    cmd.Transaction = trans;
                    cmd.Connection = m_conn;

                    try
                    {
                        cmd.CommandText = "SELECT * FROM Contacts WHERE Source = ? AND ContactId = ?;";
                        cmd.Parameters.Add(pSource);
                        cmd.Parameters.Add(pContactId);

                        bool bRecordExists = false;
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                if (IsSameData(reader, cd))
                                {
                                    string sTraceStatus = String.Format("UpdateContact for: {0} ignored:duplicate.", cd.GetLoggableString(), sTimestamp);
                                    ShoreTrace.TraceLn(sTraceStatus);
                                    // Returning inside the using blocks disposes the reader and
                                    // the uncommitted transaction, leaving the table unchanged.
                                    return false; // if contact already exists, no need to update the timestamp
                                }
                                bRecordExists = true;
                            }
                        }

                        if (bRecordExists)
                        {
                            cmd.CommandText = sUpdateCmd;
                            for (int i = 0; i < numberOfColumns; i++)
                            {
                                cmd.Parameters.Add(new SQLiteParameter());
                            }
                            // Status 0 is written directly, matching the value rows hold between
                            // syncs.
                            UpdateRecord(cmd, sSource, sTimestamp, 0, cd);
                        }
                        else
                        {
                            cmd.CommandText = sInsertCmd;
                            for (int i = 0; i < numberOfColumns; i++)
                            {
                                cmd.Parameters.Add(new SQLiteParameter());
                            }
                            AddNewRecord(cmd, sSource, sTimestamp, 0, cd);
                        }
                        trans.Commit();

                        string sTraceStatus2 = String.Format("UpdateContact succeeded for: {0}. Timestamp: {1}", cd.GetLoggableString(), sTimestamp);
                        ShoreTrace.TraceLn(sTraceStatus2);


                        return true;
                    }
                    catch (Exception ex)
                    {
                        m_nFailureCount++;
                        trans.Rollback();
                        string sTraceStatus = String.Format("ERROR: UpdateContact failed for: {0}. Timestamp: {1}", cd.GetLoggableString(), sTimestamp);
                        ShoreTrace.TraceLn(sTraceStatus);
                        ShoreTrace.TraceLn("EXCEPTION:" + ex);

                        return false;
                    }
                }
            }
        }
        #endregion


        #region Private Methods

        /// <summary>
        /// Serialises the contact points as a JSON array of two-element rows, led by a row holding
        /// the names "addr" and "field", the same keys ReconstructCPs reads each item by. For two
        /// points the text is [["addr","field"],[address1,n1],[address2,n2]], with each field
        /// stored as the integer value of its enum.
        /// </summary>
        private string BuildContactPointsJson(ContactData cd)
        {
            JsonArray cpi = new JsonArray();
                JsonArray row = new JsonArray();
                row.Put("addr");
                row.Put("field");
                cpi.Add(row);
            foreach (ContactPoint cp in cd.ContactPoints)
            {
                row = new JsonArray();
                row.Put(cp.m_sAddress);
                row.Put((int)cp.m_eField);
                cpi.Add(row);
            }
            return cpi.ToString();
        }

        /// <summary>
        /// Fills the 17 slots of an insert command in sInsertCmd's column order and runs it inside
        /// the caller's transaction; the command must already hold that many parameters. Any
        /// exception propagates so that the caller's catch rolls back.
        /// </summary>
        private void AddNewRecord(SQLiteCommand cmd, string sSource, string sTimestamp, int nStatus, ContactData cd)
        {
            int i = 0;

            cmd.Parameters[i++].Value = cd.m_sContactId;
            cmd.Parameters[i++].Value = cd.m_s1stName;
            cmd.Parameters[i++].Value = cd.m_sLastName;
            cmd.Parameters[i++].Value = cd.m_sMidName;
            cmd.Parameters[i++].Value = cd.m_sCompany;
            cmd.Parameters[i++].Value = cd.m_sCategories;
            cmd.Parameters[i++].Value = cd.m_sDepartment;
            cmd.Parameters[i++].Value = BuildContactPointsJson(cd);
            cmd.Parameters[i++].Value = cd.m_sTitle;
            cmd.Parameters[i++].Value = cd.m_sStreet;
            cmd.Parameters[i++].Value = cd.m_sCity;
            cmd.Parameters[i++].Value = cd.m_sState;
            cmd.Parameters[i++].Value = cd.m_sCountry;
            cmd.Parameters[i++].Value = cd.m_sPostalCode;

            cmd.Parameters[i++].Value = sTimestamp;
            cmd.Parameters[i++].Value = sSource;
            cmd.Parameters[i++].Value = nStatus;

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Same contract for sUpdateCmd: the 13 contact fields, Timestamp and Status go to the SET
        /// list, then ContactId and Source fill the WHERE clause, 17 slots in all.
        /// </summary>
        private void UpdateRecord(SQLiteCommand cmd, string sSource, string sTimestamp, int nStatus, ContactData cd)
        {
            int i = 0;

            cmd.Parameters[i++].Value = cd.m_s1stName;
            cmd.Parameters[i++].Value = cd.m_sLastName;
            cmd.Parameters[i++].Value = cd.m_sMidName;
            cmd.Parameters[i++].Value = cd.m_sCompany;
            cmd.Parameters[i++].Value = cd.m_sCategories;
            cmd.Parameters[i++].Value = cd.m_sDepartment;
            cmd.Parameters[i++].Value = BuildContactPointsJson(cd);
            cmd.Parameters[i++].Value = cd.m_sTitle;
            cmd.Parameters[i++].Value = cd.m_sStreet;
            cmd.Parameters[i++].Value = cd.m_sCity;
            cmd.Parameters[i++].Value = cd.m_sState;
            cmd.Parameters[i++].Value = cd.m_sCountry;
            cmd.Parameters[i++].Value = cd.m_sPostalCode;

            cmd.Parameters[i++].Value = sTimestamp;
            cmd.Parameters[i++].Value = nStatus;
            cmd.Parameters[i++].Value = cd.m_sContactId; // for Where clause
            cmd.Parameters[i++].Value = sSource; // for Where clause

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Touches only the Status column, so an unchanged contact keeps its old Timestamp until
        /// UpdateContacts decides whether to restamp the whole source.
        /// </summary>
        private void UpdateRecordStatus(SQLiteCommand cmd, string sSource, string sTimestamp, int nStatus, ContactData cd)
        {
            int i = 0;

            cmd.Parameters[i++].Value = nStatus;
            cmd.Parameters[i++].Value = cd.m_sContactId; // for Where clause
            cmd.Parameters[i++].Value = sSource; // for Where clause

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Rebuilds the row under the reader with ContactFromDb and compares it with cd through
        /// ContactData.IsEqual.
        /// </summary>
        private bool IsSameData(SQLiteDataReader db, ContactData cd)
        {
            return ContactFromDb(db).IsEqual(cd);
        }

        /// <summary>
        /// Rebuilds a ContactData from the current row; NULL columns become empty strings because
        /// DBNull.ToString returns "". Timestamp, Source and Status are not copied, so they play no
        /// part in IsSameData's comparison.
        /// </summary>
        private ContactData ContactFromDb(SQLiteDataReader db)
        {
            ContactData cd = new ContactData();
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
            ReconstructCPs(cd, db["ContactPoints"].ToString());

            return cd;
        }

        /// <summary>
        /// Parses the stored JSON and adds one ContactPoint per data row to cdDb, converting the
        /// stored integer back to FieldPriorityEnum. Text that does not import as a JSON array
        /// leaves the contact with no points added.
        /// </summary>
        private void ReconstructCPs(ContactData cdDb, String sJsonCP)
        {
            JsonArray cpiArray = JsonConvert.Import(sJsonCP) as JsonArray;
            if (null == cpiArray)
                return;
            JsonDictionary cpiDict = new JsonDictionary(cpiArray);
            foreach (JsonDictionaryItem cpi in cpiDict)
            {
                string addr = cpi.GetString("addr");
                int field = cpi.GetInt("field");
                cdDb.AddContactPoint(new ContactPoint(addr, (FieldPriorityEnum)field));
            }
            return;
        }
        #endregion
    }

}
