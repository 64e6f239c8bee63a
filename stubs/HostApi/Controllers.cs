// Stand-in of the host program's API: the controller references, their events and the
// internal controller, extension and transfer services.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using RobotStudio.Services.RobApi;

namespace ABB.Robotics.RobotStudio.Controllers
{
    public enum ControllerObjectType { Controller, Task, Module }

    public delegate void ControllerReferenceChangedEventHandler(object sender, ControllerReferenceChangedEventArgs e);

    public class ControllerReferenceChangedEventArgs : EventArgs
    {
        internal ControllerReferenceChangedEventArgs(ControllerObjectReference controller) { Controller = controller; }
        public ControllerObjectReference Controller { get; }
    }

    /// <summary>A controller, or a task or module of one.</summary>
    public class ControllerObjectReference
    {
        internal ControllerObjectReference(RobControllerConnection connection, string systemId, bool station,
            ControllerObjectType type, string name, string relativeUrl)
        {
            RobControllerConnection = connection;
            SystemIdString = systemId;
            IsStationController = station;
            ObjectType = type;
            Name = name;
            RelativeUrl = relativeUrl;
        }

        public RobControllerConnection RobControllerConnection { get; }
        public string SystemIdString { get; }
        public bool IsStationController { get; }
        public ControllerObjectType ObjectType { get; }
        public string Name { get; }
        public string RelativeUrl { get; }
        public RobControllerConnection GetRobControllerConnection() => RobControllerConnection;
        public override string ToString() => Name;

        internal ControllerObjectReference Child(ControllerObjectType type, string name)
        {
            return new ControllerObjectReference(RobControllerConnection, SystemIdString, IsStationController, type, name, RelativeUrl + "/" + name);
        }
    }

    public class ControllerReferenceCollection : IEnumerable<ControllerObjectReference>
    {
        private static readonly XElement[] s_network = XDocument.Load(Path.Combine(
            ValleTia.GUISupport.AppConfiguration.Bin32Directory, "Controllers.xml")).Root.Elements("Controller").ToArray();
        private readonly List<ControllerObjectReference> m_references = new List<ControllerObjectReference>();

        internal ControllerReferenceCollection()
        {
            foreach (XElement station in s_network.Where(c => (bool)c.Attribute("station")))
            {
                var connection = new RobControllerConnection(station);
                connection.LogOn();
                AddReference(connection, station);
            }
        }

        public ControllerObjectReference this[string systemId] =>
            m_references.FirstOrDefault(r => string.Equals(r.SystemIdString, systemId, StringComparison.OrdinalIgnoreCase));

        /// <summary>Connects to a listed controller and logs on with its user.</summary>
        public Task Add(string systemId)
        {
            XElement data = s_network.FirstOrDefault(c => string.Equals((string)c.Attribute("systemId"), systemId, StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException("No controller with system id " + systemId + " is reachable.");
            return Connect(data);
        }

        private async Task Connect(XElement data)
        {
            var connection = new RobControllerConnection(data);
            await connection.Connect();
            AddReference(connection, data);
        }

        private void AddReference(RobControllerConnection connection, XElement data)
        {
            var reference = new ControllerObjectReference(connection, (string)data.Attribute("systemId"),
                (bool)data.Attribute("station"), ControllerObjectType.Controller, connection.ControllerInfo.SystemName, "RAPID");
            m_references.Add(reference);
            ControllerManager.RaiseControllerAdded(reference);
        }

        public async Task Remove(ControllerObjectReference reference)
        {
            await reference.RobControllerConnection.Disconnect();
            m_references.Remove(reference);
            ControllerManager.RaiseControllerRemoved(reference);
        }

        public IEnumerator<ControllerObjectReference> GetEnumerator() => m_references.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DataRecorder
    {
        public List<ABB.Robotics.RobotStudio.Stations.DataRecorderSourceBase> Sources { get; } = new List<ABB.Robotics.RobotStudio.Stations.DataRecorderSourceBase>();
    }

    public static class ControllerManager
    {
        public static event ControllerReferenceChangedEventHandler ControllerAdded;
        public static event ControllerReferenceChangedEventHandler ControllerRemoved;

        public static ControllerReferenceCollection ControllerReferences { get; } = new ControllerReferenceCollection();
        public static DataRecorder DataRecorder { get; } = new DataRecorder();
        public static List<global::RobotStudio.API.Internal.TransferRelation> Relations { get; } = new List<global::RobotStudio.API.Internal.TransferRelation>();
        public static List<string> RecentControllers { get; } = new List<string>();

        internal static void RaiseControllerAdded(ControllerObjectReference r) => ControllerAdded?.Invoke(null, new ControllerReferenceChangedEventArgs(r));
        internal static void RaiseControllerRemoved(ControllerObjectReference r) => ControllerRemoved?.Invoke(null, new ControllerReferenceChangedEventArgs(r));
    }
}

namespace ABB.Robotics.RobotStudio.Stations
{
    public abstract class DataRecorderSourceBase
    {
        protected DataRecorderSourceBase(string name) { Name = name; }
        public string Name { get; }
    }

    public class DataRecorderOnlineControllerSource : DataRecorderSourceBase
    {
        public DataRecorderOnlineControllerSource(string name) : base(name) { }
    }
}

namespace RobotStudio.API.Internal
{
    using ABB.Robotics.RobotStudio.Controllers;

    public static class ControllerManagerInternal
    {
        public static IEnumerable<ControllerObjectReference> OnlineControllerReferences => ControllerManager.ControllerReferences.Where(c => !c.IsStationController);
        public static string ControllerListFileName { get; set; }
    }

    public class TransferRelation
    {
        public TransferRelation(string name) { Name = name; }
        public string Name { get; }
        public override string ToString() => Name;
    }
}

namespace RobotStudio.API.Internal.ExtensionManagement
{
    public class ExtensionManager
    {
        private string m_location = string.Empty;
        public static ExtensionManager Instance { get; } = new ExtensionManager();
        public string GetCustomPackageLocation() => m_location;
        public Task SetCustomPackageLocationAsync(string location) { m_location = location; return Task.CompletedTask; }
        public Task ClearCustomPackageLocationAsync() { m_location = string.Empty; return Task.CompletedTask; }
    }
}
