/*
 * Serializable snapshot of one Windows service: its name, its startup mode and its controller
 * status at the time the object was built. The empty constructor serves XmlSerializer and leaves
 * ServiceName null.
 */
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using System.Xml.Serialization;
using System;
using System.ServiceProcess;
using calbeBex.Utilities;

namespace calbeBex
{
    [Serializable]
    public sealed class ResourceObjectService
    {
        public String ServiceName;
        public ServiceUtils.ServiceStartupModes ServiceStartupMode;
        /// <summary>
        /// A copy taken at construction; it does not follow later changes to the service.
        /// </summary>
        public ServiceControllerStatus Status;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourceObjectService()
        {

        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourceObjectService(string ServiceName, ServiceUtils.ServiceStartupModes ServiceStartupMode, ServiceControllerStatus Status)
        {
            this.ServiceName = ServiceName;
            this.ServiceStartupMode = ServiceStartupMode;
            this.Status = Status;
        }
    }
}
