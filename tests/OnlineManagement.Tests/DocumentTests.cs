/*
 * Checks which editor OnlineManager opens for a file template, and that the RAPID document info
 * control follows the active document window.
 */
using ABB.Robotics.RobotStudio.Environment;
using RobotStudio.Rapid;
using RobotStudio.UI.Rapid;
using ValleTia.OnlineManagement;
using Xunit;

namespace OnlineManagement.Tests
{
    /// <summary>The host calls both on its window's thread, where the control is made.</summary>
    public class DocumentTests
    {
        private static string OpenedEditor(string templateFile) => TestHost.Ui(() =>
        {
            // Cleared first, so a null result means no text editor was opened, not one left over
            // from an earlier call.
            DocumentWindow.ActiveDocumentWindow = null;
            OnlineManager.OpenTextFileFromTemplate(new FileTemplate(templateFile));
            return (DocumentWindow.ActiveDocumentWindow as TextEditorWindow)?.Editor;
        });

        [Fact]
        public void OpenTextFileFromTemplate_OpensRapidAndConfigurationFilesInTheirEditors()
        {
            Assert.Equal("RAPID", OpenedEditor("Module.mod"));
            Assert.Equal("RAPID", OpenedEditor("System.sys"));
            Assert.Equal("Configuration", OpenedEditor("EIO.cfg"));
            // A .txt template opens no text editor.
            Assert.Null(OpenedEditor("Notes.txt"));
        }

        [Fact]
        public void GetRapidDocumentInfoControl_DescribesTheActiveTextEditorOnly() => TestHost.Ui(() =>
        {
            OnlineManager.OpenTextFileFromTemplate(new FileTemplate("Module.mod"));
            var editor = (TextEditorWindow)DocumentWindow.ActiveDocumentWindow;
            Assert.Same(editor, ((RapidDocInfoControl)OnlineManager.GetRapidDocumentInfoControl()).Window);

            // A plain document window is now active, so the info control holds no window.
            DocumentWindow.ActiveDocumentWindow = new DocumentWindow();
            Assert.Null(((RapidDocInfoControl)OnlineManager.GetRapidDocumentInfoControl()).Window);
        });
    }
}
