/*
 * Models one running process for scanning: its PID, times, main module, optional host module and
 * loaded modules as FileObjects, plus details read on demand. The command line, owner, parent,
 * children, service and WOW64 properties treat the values set by the constructors (empty string,
 * -1 or null) as "not fetched yet". On first read they query ProcessesUtils and cache the answer.
 * The Process constructor sets the PID first, then picks the main module, then gathers the other
 * modules. Any exception inside it is swallowed, leaving whatever was set before the failure.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using calbeBex.Utilities;

namespace calbeBex
{
    [Serializable]
    sealed class ProcessObject
    {
        internal bool Updated;
        internal int PID;
        internal DateTime PID_StartTime;
        internal DateTime PID_ExitTime;
        internal FileObject MainModule;
        internal FileObject MainModuleHost;
        internal List<FileObject> Modules;
        string _PID_CommandLine;
        /// <summary>
        /// An empty cached value means "not fetched", so the WMI query runs on first read only when
        /// PID is positive. If the query returns an empty string, it is repeated on every later
        /// read.
        /// </summary>
        internal string PID_CommandLine 
        { 
            get
            { 
                if (PID > 0)
                {
                    if (_PID_CommandLine.Length == 0)
                    {
                        _PID_CommandLine = ProcessesUtils.getProcessCommandLineWMI(PID);
                    }
                }
                return _PID_CommandLine; 
            } 

            set 
            { 
                _PID_CommandLine = value; 
            } 
        }
        string _PID_Owner;
        /// <summary>
        /// Uses the same caching rule as PID_CommandLine: query only when PID is positive and the
        /// cached owner is still empty.
        /// </summary>
        internal string PID_Owner 
        { 
            get
            { 
                if (PID > 0)
                {
                    if (_PID_Owner.Length == 0)
                    {
                        _PID_Owner = ProcessesUtils.getProcessOwner(PID);
                    }
                }
                return _PID_Owner; 
            } 

            set 
            { 
                _PID_Owner = value; 
            } 
        }
        public int _PID_Parent;
        /// <summary>
        /// -1 means "not fetched"; for PID 0 or below, the stored value (initially -1) is returned
        /// without a query.
        /// </summary>
        internal int PID_Parent 
        {
            get
            {
                if (PID > 0)
                {
                    if (_PID_Parent == -1)
                    {
                        _PID_Parent = ProcessesUtils.getProcessParentPID(PID);
                    }
                }
                return _PID_Parent;
            }
            set { _PID_Parent = value; }
        }
        List<int> _PID_Children;
        /// <summary>
        /// A null list means "not fetched"; once built, the list is never refreshed. For PID 0 or
        /// below, this returns null unless a list was assigned.
        /// </summary>
        internal List<int> PID_Children 
        {
            get
            {
                if (PID > 0)
                {
                    if (_PID_Children == null)
                    {
                        _PID_Children = new List<int>();
                        foreach (int Child in ProcessesUtils.getProcessChildPIDs(PID))
                        {
                            _PID_Children.Add(Child);
                        }
                    }
                }
                return _PID_Children; 
            } 

            set 
            { 
                _PID_Children = value; 
            } 
        }
        int _PID_Service;
        /// <summary>
        /// Backed by a three-state int: -1 unknown, 0 not a service, 1 service.
        /// </summary>
        internal bool PID_Service 
        { 
            get
            { 
                if (PID > 0)
                {
                    if (_PID_Service == -1)
                    {
                        try
                        {
                            // Both sides are lowercased, so the services.exe path matches
                            // regardless of case. If MainModule is null, the exception is caught,
                            // _PID_Service stays -1, the getter returns false, and the check runs
                            // again on the next read.
                            if ((MainModule.FileName.ToLower() == "c:\\Windows\\System32\\services.exe".ToLower()) || ProcessesUtils.isProcessService(PID))
                            {
                                _PID_Service = 1;
                                // The list of hosted services is fetched only once, and only when
                                // the process is judged to be a service.
                                if (PID_Services == null)
                                {
                                    PID_Services = ProcessesUtils.getProcessServices(PID);
                                }
                            }
                            else
                            {
                                _PID_Service = 0;
                            }
                        }
                        catch (Exception) { }
                    }
                }
                if (_PID_Service == 1)
                {
                    return true;
                }
                return false; 
            } 

            set
            {
                if (value == true)
                {
                    this._PID_Service = 1;
                }
                else
                {
                    this._PID_Service = 0;
                }
            }
        }
        internal List<string> PID_Services;
        internal string PID_WindowTitle;
        int _PID_WOW64;
        /// <summary>
        /// Unlike the other cached properties, this has no PID &gt; 0 guard. On a 32-bit system the
        /// cached value stays 0 without querying the process.
        /// </summary>
        internal bool PID_WOW64 
        { 
            get
            { 
                if (_PID_WOW64 == -1)
                {
                    //Initial Value
                    _PID_WOW64 = 0;
                    if (SystemUtils.is64Bit()) //32-bit processes cannot access 64-bit modules and 64-bit processes cannot alter 32-bit processes
                    {
                        _PID_WOW64 = ProcessesUtils.IsWow64Process(this.PID) == true ? 1 : 0;
                    }
                }
                if (_PID_WOW64 == 1)
                {
                    return true;
                }
                return false; 
            } 

            set
            {
                if (value == true)
                {
                    this._PID_WOW64 = 1;
                }
                else
                {
                    _PID_WOW64 = 0;
                }
            }
        }
        internal int PID_IntegrityLevel;
        internal int PID_BasePriority;
        internal int PID_PriorityClass;
        internal bool PID_PriorityBoostEnabled;
        /// <summary>
        /// Sets the "not fetched" sentinels that the lazy getters rely on; both priorities start at
        /// 32.
        /// </summary>
        internal ProcessObject()
        {
            this.Modules = new List<FileObject>();
            this._PID_CommandLine = "";
            this._PID_Owner = "";
            this._PID_Parent = -1;
            this._PID_Service = -1;
            this.PID_WindowTitle = "";
            this._PID_WOW64 = -1;
            this.PID_IntegrityLevel = -1;
            this.PID_BasePriority = 32; //Normal
            this.PID_PriorityClass = 32; //Normal
        }
        /// <summary>
        /// Builds the object from a live Process; a non-empty CommandLine argument is stored
        /// directly so the WMI lookup is skipped.
        /// </summary>
        internal ProcessObject(Process oProcess, string CommandLine)
        {
            this.Modules = new List<FileObject>();
            this._PID_CommandLine = "";
            this._PID_Owner = "";
            this._PID_Parent = -1;
            this._PID_Service = -1;
            this.PID_WindowTitle = "";
            this._PID_WOW64 = -1;
            this.PID_IntegrityLevel = -1;
            this.PID_BasePriority = 32; //Normal
            this.PID_PriorityClass = 32; //Normal
            try
            {
                // PID must be set before any lazy property is read, since each getter uses it.
                PID = oProcess.Id;
                if (CommandLine.Length > 0)
                {
                    this.PID_CommandLine = CommandLine;
                }
                string GenericHostProcessor;
                string CommandFile;
                // Reading PID_CommandLine here triggers the WMI query when no command line was
                // passed in.
                if (this.PID_CommandLine.Length > 0)
                {
                    // When the executable is a generic host, the file named in its command line
                    // becomes MainModule and the host becomes MainModuleHost. Both are set only if
                    // that file path resolves to a non-empty string.
                    GenericHostProcessor = FileSystemUtils.getGenericHostProcessor(oProcess.MainModule.FileName);
                    if (GenericHostProcessor.Length > 0)
                    {
                        CommandFile = FileSystemUtils.getCommandFilePathFromGenericHostProcessor(this.PID_CommandLine);
                        if (CommandFile.Length > 0)
                        {
                            CommandFile = FileSystemUtils.resolveFilePath(CommandFile);
                        }
                        if (CommandFile.Length > 0)
                        {
                            MainModule = ScanManager.loadFileObject(CommandFile);
                            MainModuleHost = ScanManager.loadFileObject(GenericHostProcessor);
                        }
                    }
                }
                // Falls back to the executable itself whenever the host path produced no main
                // module.
                if (MainModule == null)
                {
                    MainModule = ScanManager.loadFileObject(oProcess.MainModule.FileName);
                }
                List <string> ModuleList = ProcessesUtils.getProcessModules(this.PID);
                foreach (string Module in ModuleList)
                {
                    // Skips empty entries, the executable's own path and paths already added
                    // (case-insensitive on FilePath). The comparison uses the executable path, not
                    // a resolved command file.
                    if ((Module.Length > 0) && (Module.ToLower() != oProcess.MainModule.FileName.ToLower()) && (this.Modules.Find(f => f.FilePath.Equals(Module, StringComparison.OrdinalIgnoreCase)) == null))
                    {
                        this.Modules.Add(ScanManager.loadFileObject(Module));
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
