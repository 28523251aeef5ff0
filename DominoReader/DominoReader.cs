/*
 * Reads data from Domino servers through the Domino COM interop: it lists the database file paths
 * on a server, reports the client build version, checks a client password and reads one database's
 * size. Each public method creates its own NotesSession in the shared field m_lotusNotesSession,
 * initializes it with the given password, uses it, and clears the field in a finally block, so one
 * instance must not run two calls at once. Listing goes through the private ConnectToDomino, which
 * also fills m_dir. Errors are logged through log4net and turned into default results (empty list,
 * 0, false, 0.0) instead of being thrown.
 */
using System;
using System.Collections;
using System.Data.Sql;
using log4net;
using System.Runtime.InteropServices;
using System.DirectoryServices;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Data.SqlClient;
using Domino;
using System.Runtime.CompilerServices;


namespace DominoReader
{
    public class DominoReader
    {

        //Logger for logging details into log file 
        public static ILog m_objLogFile = LogManager.GetLogger("DominoReader class");                                        

        private String CLASS_NAME;

        /// <summary>
        /// Set afresh at the start of each public method and cleared in its finally block, so it
        /// holds no session between calls.
        /// </summary>
        private NotesSession m_lotusNotesSession = null;

        /// <summary>
        /// Filled only by ConnectToDomino and GetDominoMailboxList, and released at the end of the
        /// listing.
        /// </summary>
        private NotesDbDirectory m_dir = null; 
        
        /// <summary>
        /// NoInlining keeps each method as its own stack frame instead of letting the JIT merge it
        /// into its caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DominoReader()
        {
            CLASS_NAME = "DominoReader";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Boolean ConnectToDomino(String p_DominoServerName, String p_DominoServerPass)
        {
             // Stays false unless both arguments are non-empty, Initialize does not throw and a
             // directory object comes back.
             Boolean l_IsConnected = false;        
            try                 
            {                           
                if ((!string.IsNullOrEmpty(p_DominoServerName)) && (!string.IsNullOrEmpty(p_DominoServerPass)))
                {                                          
                    m_lotusNotesSession = new NotesSession();
                    // The password opens the session, and the server name is used only for the
                    // directory lookup that follows.
                    m_lotusNotesSession.Initialize(p_DominoServerPass);
                    m_dir = m_lotusNotesSession.GetDbDirectory(p_DominoServerName);
                    if (m_dir != null)
                    {
                        l_IsConnected = true;                       
                    }                       
                }  
            }
            catch (Exception e)
            {
               m_objLogFile.Error(CLASS_NAME + "-> ConnectToDomino()", e);               
            }                             
                return l_IsConnected;
        }

        /// <summary>
        /// This method will give mailbox list by specified domino server name and password
        /// </summary>
        /// <param name="p_DominoServerName">Domino Server Name</param>
        /// <param name="p_DominoServerPass">Domino Server Password</param>
        /// <returns>ArrayList : List of Mailboxes</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ArrayList GetDominoMailboxList(String p_DominoServerName, String p_DominoServerPass)
        {
             ArrayList mailboxList = new ArrayList();
             String l_Mailbox = null;
             NotesDatabase l_Mbox = null;            
            try
            {
                // On a failed connection the try block is skipped and the caller gets an empty
                // list.
                if (ConnectToDomino(p_DominoServerName, p_DominoServerPass))
                {                     
                    m_dir = m_lotusNotesSession.GetDbDirectory(p_DominoServerName);
                    // GetFirstDatabase starts the directory walk, and each GetNextDatabase call
                    // moves it on until it returns null.
                    l_Mbox = m_dir.GetFirstDatabase(DB_TYPES.DATABASE);                     
                    while (l_Mbox != null)
                    {                        
                        // A failure on one entry is logged and the walk moves to the next, so one
                        // unreadable database does not stop the listing.
                        try
                        {
                            l_Mbox.FileName.Replace(".nsf", "");
                            l_Mailbox = l_Mbox.FilePath;
                            mailboxList.Add(l_Mailbox);
                            l_Mbox = m_dir.GetNextDatabase();
                        }
                        catch (Exception e1)
                        {
                            m_objLogFile.Error(CLASS_NAME + "-> GetDominoMailboxList() : ", e1);
                            // If this call throws too, the outer catch ends the loop and the list
                            // gathered so far is still returned.
                            l_Mbox = m_dir.GetNextDatabase();
                        }
                    }
                }
            }
                
            catch (Exception e)
            {
                m_objLogFile.Error(CLASS_NAME + "-> GetDominoMailboxList() : ", e);
            }
            finally
            {
             // Both COM objects are released and the fields are nulled, so the instance keeps no
             // open session after the listing.
             if (m_lotusNotesSession != null)
                {
                if (Marshal.IsComObject(m_lotusNotesSession)) Marshal.ReleaseComObject(m_lotusNotesSession);
                m_lotusNotesSession = null;
                 }
                if (m_dir != null)
                {
                     if (Marshal.IsComObject(m_dir)) Marshal.ReleaseComObject(m_dir);
                     m_dir = null;
                 }
                if (l_Mbox != null)
                {
                    l_Mbox = null;
                }
            }
                
                // Holds one file path per database read, or is empty when nothing could be read.
                return mailboxList;
            
        }

        /// <summary>
        /// This method will return LotusNote build version installed on server 
        /// </summary>
        /// <param name="p_LNClientPass">Password of the LotusNote client installed</param>
        /// <returns>LotusNote build version</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetLNBuildVersion(String p_LNClientPass)
        {
            int l_LNBuildVersion = 0;            
            try
            {                    
                // The session is created whether or not a password was given.
                m_lotusNotesSession = new NotesSession();
                if (!string.IsNullOrEmpty(p_LNClientPass))
                {
                    m_lotusNotesSession.Initialize(p_LNClientPass);
                }
                else
                {
                    try
                    {
                        // With no password an empty one is tried, and any failure is ignored so
                        // that reading the build version is still attempted.
                        m_lotusNotesSession.Initialize("");
                    }
                    catch(Exception)
                    {
                    }
                }
                if (m_lotusNotesSession != null)
                {
                    // If this read throws, the outer catch logs it and the result stays 0.
                    l_LNBuildVersion = m_lotusNotesSession.NotesBuildVersion;
                }                    
            }
            catch (Exception e)
            {
                m_objLogFile.Error(CLASS_NAME + "-> GetLNBuildVersion() : ", e);
            }
            finally
            {
                if (m_lotusNotesSession != null)
                {                     
                    m_lotusNotesSession = null;
                }                                         
            }
            // 0 means the version could not be read.
            return l_LNBuildVersion;
        }
        
        /// <summary>
        /// This method will validate password of lotus notes client installed on server 
        /// </summary>        
        /// <param name="p_LNClientPass">Password of the LotusNote client installed</param>
        /// <returns>True/False</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean VaidateLNClientPass(String p_LNClientPass)
        {
            Boolean l_IsValid = false;            
            try
            {
                // A null or empty password returns false at once, without creating a session.
                if (!string.IsNullOrEmpty(p_LNClientPass))
                {                    
                    m_lotusNotesSession = new NotesSession();
                    m_lotusNotesSession.Initialize(p_LNClientPass);
                    // Reached only when Initialize accepted the password without throwing; any
                    // exception leaves the result false.
                    l_IsValid = true;
                }
            }
            catch (Exception e)
            {
                m_objLogFile.Error(CLASS_NAME + "-> VaidateLNClientPass() : ", e);
            }
            finally
            {
                if (m_lotusNotesSession != null)
                {
                    m_lotusNotesSession = null;
                }
            }
            return l_IsValid;
        }

        /// <summary>
        /// this method will return the mailbox size
        /// </summary>
        /// <param name="p_DominoServerName">Domino Server Name</param>
        /// <param name="p_DominoServerPass">Domino Server Password</param>
        /// <param name="p_Mailbox">Mailbox Name</param>
        /// <returns>Size of the mailbox</returns>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Double GetMailboxSize(String p_DominoServerName, String p_DominoServerPass, String p_Mailbox)
        {
            Double l_MailboxSize = 0.0;
            NotesDatabase l_Mbox = null;
            String mailboxPath = "";            
            try
            {
                m_lotusNotesSession = new NotesSession();
                // Unlike ConnectToDomino, this does not check for an empty password before
                // initializing.
                m_lotusNotesSession.Initialize(p_DominoServerPass);
                mailboxPath = p_Mailbox;
                // false is passed for the create-on-fail argument, so a database that is not found
                // is not created.
                l_Mbox = m_lotusNotesSession.GetDatabase(p_DominoServerName, mailboxPath,false);
                // Any failure in opening the session or the database, or in reading Size, is
                // logged, and the method returns 0.0.
                l_MailboxSize = l_Mbox.Size;
            }
            catch (Exception e)
            {
                m_objLogFile.Error(CLASS_NAME + "-> GetMailboxSize() : ", e);
            }
            finally
            {
                if (m_lotusNotesSession != null)
                {
                    m_lotusNotesSession = null;
                }
                if (l_Mbox != null)
                {
                    l_Mbox = null;
                }                             
            }
            return l_MailboxSize;
        }
    }           
}
