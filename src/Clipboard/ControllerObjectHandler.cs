/*
 * Implements clipboard delete and paste for RobotStudio controller tree items, and registers these
 * handlers with ClipboardHandler. Pasting copies RAPID modules into a target task: it reads each
 * source module's text, picks a name not already used in the target task, and loads the text under
 * RapidControl mastership. Deleting removes controller references or RAPID modules. Asynchronous
 * controller calls are made blocking through PumpingResult and PumpingWait. A separate handler
 * lets transfer relations be deleted and renamed, but never pasted.
 */
namespace ValleTia.OnlineManagement.Clipboard {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
	using ABB.Robotics.RobotStudio;
	using ABB.Robotics.RobotStudio.Controllers;
	using ValleTia.GUISupport.Clipboard;
	using RobotStudio.API.Internal;
	using RobotStudio.Services.Rapid;
	using RobotStudio.Services.RobApi;
	using RobotStudio.UI.Controller;
	
	public class ControllerObjectHandler : IEditAction {
		public bool CanDelete(List<object> objectsToDelete) {
			// OfType skips items that are not controller references. Each remaining reference must
			// be either a non-station controller or a module whose controller passes the
			// load-program availability check. An empty list yields true.
			return objectsToDelete.OfType<ControllerObjectReference>().All(r => r.ObjectType == ControllerObjectType.Controller && !r.IsStationController || r.ObjectType == ControllerObjectType.Module && ControllerCommandHelper.CheckCtrlAvailability(r.RobControllerConnection, "UAS_RAPID_LOADPROGRAM", true, true, true, out _, false, true));
		}

		public bool CanPaste(List<PasteObjectData> objectsToPaste, object pasteTarget, PasteInfo pasteInfo) {
			var targetController = pasteTarget as ControllerObjectReference;
			// Modules can be pasted only onto a task node.
			if (targetController is null || targetController.ObjectType != ControllerObjectType.Task) {
				return false;
			}
			if (!ControllerCommandHelper.CheckCtrlAvailability(targetController.RobControllerConnection, "UAS_RAPID_LOADPROGRAM", true, true, true, out _, false, true)) {
				return false;
			}

			// An empty paste list gives false, even after the target check passes.
			var canPaste = objectsToPaste.Count > 0;
			foreach (var objectData in objectsToPaste) {
				var r = objectData.Object as ControllerObjectReference;
				if (r is null || r.ObjectType != ControllerObjectType.Module) {
					return false;
				}
				// Each source controller is also checked, with no grant name, so the module text
				// can be read from it.
				if (!ControllerCommandHelper.CheckCtrlAvailability(r.RobControllerConnection, null, false, true, true, out _, false, true)) {
					return false;
				}
			}
			return canPaste;
		}

		public void Paste(List<PasteObjectData> objectsToPaste, object pasteTarget, PasteInfo pasteInfo) {
			// Repeating CanPaste here keeps the casts below valid.
			if (!CanPaste(objectsToPaste, pasteTarget, pasteInfo)) return;

			var targetTask = (ControllerObjectReference)pasteTarget;

			foreach (var objectData in objectsToPaste) {
				var m = (ControllerObjectReference)objectData.Object;
				var relativeUrl = (RapidUrl)m.RelativeUrl;
				var taskName = relativeUrl.TaskName;
				var attr = m.RobControllerConnection.Rapid.GetModuleAttributes(taskName, m.Name).PumpingResult();
				// System modules are skipped without any message.
				if (attr.HasFlag(RobModuleAttributes.SysModule)) {
					continue;
				}

				try {
					var conn = targetTask.GetRobControllerConnection();
					var targetModuleName   = m.Name;
					var tryCount = 1;
					// The module name is used as a regex in a recursive symbol search of the
					// target task. If MyMod already matches, the name becomes MyMod1, then MyMod2,
					// until the search returns nothing.
					while (true) {
						var props = new RobSymbolSearchProperties(RobSymbolType.AllMask, RobSymbolSearchMethod.RegExWithExtData);
						props.BlockUrl = string.Format("RAPID/{0}", targetTask.Name);
						props.Url = props.BlockUrl;
						props.Recursive = true;
						props.RegEx = targetModuleName;
						var res = conn.Rapid.SearchSymbols(props).PumpingResult();
						if (res.Length == 0) {
							break;
						}
						targetModuleName = $"{m.Name}{tryCount++}";
					}

					var moduleText = m.GetRobControllerConnection().Rapid.GetModuleText((string)relativeUrl).PumpingResult();
					if (targetModuleName != m.Name) {
						// Every occurrence of "MODULE <old name>" in the text is rewritten, so the
						// loaded module uses the free name.
						moduleText = moduleText.Replace($"MODULE {m.Name}", $"MODULE {targetModuleName}");
					}
					// Loading needs RapidControl mastership on the target controller, and
					// PumpingWait blocks until the load finishes.
					conn.Mastership.ExecuteWithResourceAsync(RobMastershipResource.RapidControl, async () => {
						await conn.Rapid.LoadModuleText(targetTask.Name, moduleText, false);
					}).PumpingWait();
				}
				catch (RobApiException ex) {
					switch (ex.RobHResult) {
						case RobHResult.ERR_ACCESS_DENIED: {
							// A module that is refused for access is skipped silently, and the
							// loop goes on to the next one.
							continue;
						}
						case RobHResult.ERR_SPECIFIEDOBJ_ALREADY_EXISTS: {
							Logger.AddMessage(new LogMessage(string.Format(Resources.CANCEL_OPERATION_OBJECT_EXISTS, m.Name), "Rapid", LogMessageSeverity.Error));
							continue;
						}
						default: {
							throw;
						}
					}
				}
			}
		}

		public void Delete(bool isMoving, List<object> objectsToDelete) {
			// A delete that is part of a move leaves everything in place.
			if (isMoving) return;
			if (!CanDelete(objectsToDelete)) return;

			foreach (ControllerObjectReference o in objectsToDelete) {
				switch (o.ObjectType) {
					case ControllerObjectType.Controller: {
						// A controller node is removed only from the list of controller
						// references.
						ControllerManager.ControllerReferences.Remove(o).PumpingWait();
					}
					break;
					case ControllerObjectType.Module: {
						// A module is deleted from its task under RapidControl mastership.
						o.RobControllerConnection.Mastership.ExecuteWithResourceAsync(RobMastershipResource.RapidControl, async () => {
							var url = (RapidUrl)o.RelativeUrl;
							await o.RobControllerConnection.Rapid.DeleteModule(url.TaskName, url.ModuleName);
						}).PumpingWait();
					}
					break;
				}
			}
		}

		public static void Register() {
			ClipboardHandler.RegisterAction(typeof(ControllerObjectReference), new ControllerObjectHandler());
			ClipboardHandler.RegisterAction(typeof(RobotStudio.API.Internal.TransferRelation), new RelationHandler());
		}
	}

	public class RelationHandler : IEditRenameAction {
		public bool CanPaste(List<PasteObjectData> objectsToPaste, object pasteTarget, PasteInfo pasteInfo) {
			return false;
		}

		public void Paste(List<PasteObjectData> objectsToPaste, object pasteTarget, PasteInfo pasteInfo) {
		}

		public bool CanDelete(List<object> objectsToDelete) {
			return true;
		}

		public void Delete(bool isMoving, List<object> objectsToDelete) {
			// Each relation is removed from ControllerManager.Relations.
			foreach (TransferRelation relation in objectsToDelete) {
				ControllerManager.Relations.Remove(relation);
			}
		}

		public bool CanRename(object obj) {
			return true;
		}
	}
}
