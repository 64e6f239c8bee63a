/*
 * Exports and imports the list of non-station controllers as a namespaced XML file of system IDs.
 * Export writes one element per controller and records the file as the current controller list.
 * Import adds each listed ID that is not already present. Import records the file only when the
 * list covers every existing controller and all adds succeeded.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Controllers;
using ABB.Robotics.RobotStudio.Diagnostics;
using ABB.Robotics.RobotStudio.Environment;
using RobotStudio.Services.RobApi;
using RobotStudio.Services.RobApi.Internal;
using System.Xml.Linq;
using System.Xml;
using RobotStudio.API.Internal;

namespace ValleTia.OnlineManagement
{
    /// <summary>
    /// Holds no state; both methods work on the shared controller manager collection.
    /// </summary>
    static class ControllerListSupport
    {
        internal static void ExportToXml(string fileName)
        {

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.CloseOutput = true;
            settings.Indent = true;

            // The writer creates and owns the file stream, so disposing it closes the file.
            using (XmlWriter writer = XmlWriter.Create(fileName, settings))
            {
                string ns = "urn:abb-robotics-robotstudio-controllerlist";
                string prefix = "cl";
                writer.WriteStartDocument();

                writer.WriteStartElement(prefix, "ControllerList", ns);

                // Each controller becomes an empty element that carries only its system ID.
                // Station controllers are left out, which matches the check in ImportFromXml.
                foreach (var controller in ControllerManager.ControllerReferences.Where(c => !c.IsStationController))
                {
                    writer.WriteStartElement(prefix, "Controller", ns);
                    writer.WriteAttributeString("systemId", controller.SystemIdString);
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();

                writer.WriteEndDocument();
            }

            // Runs only after the writer is disposed, so an exception during writing leaves the
            // stored file name unchanged.
            ControllerManagerInternal.ControllerListFileName = fileName;
        }

        internal static async System.Threading.Tasks.Task<bool> ImportFromXml(string fileName)
        {
            bool completeSuccess = true;
            XNamespace ns = "urn:abb-robotics-robotstudio-controllerlist";
            // DTDs are rejected and external entities are not resolved, so a crafted file cannot
            // pull in other content.
            XmlReaderSettings readerSettings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Prohibit,
                XmlResolver = null
            };
            XDocument doc;
            using (XmlReader reader = XmlReader.Create(fileName, readerSettings))
            {
                doc = XDocument.Load(reader);
            }

            // Only Controller elements in the list namespace that are direct children of the root
            // count. Elements without a systemId attribute drop out silently.
            string[] systemIds = doc.Root.Elements(ns + "Controller")
                .Attributes("systemId")
                .Select(a => a.Value).ToArray();


            // The comparison ignores case. For an empty list with one existing non-station
            // controller, this is true, so the file name is not recorded even though the method
            // returns true.
            var existingCtrlsNotInList = ControllerManager.ControllerReferences
                .Any(c => !c.IsStationController &&
                    !systemIds.Contains(c.SystemIdString, StringComparer.InvariantCultureIgnoreCase));

            foreach (var id in systemIds)
            {
                if (ControllerManager.ControllerReferences[id] == null)
                {
                    try
                    {
                        // Adds run one at a time. A failed add is noted and the loop goes on, so
                        // one bad ID does not stop the remaining imports.
                        await ControllerManager.ControllerReferences.Add(id);
                    }
                    catch
                    {
                        completeSuccess = false;
                    }
                }
            }

            // The file name is adopted only if the file matches the current set exactly on both
            // counts.
            if (!existingCtrlsNotInList && completeSuccess)
            {
                ControllerManagerInternal.ControllerListFileName = fileName;
            }

            return completeSuccess;
        }
    }
}
