using System.IO;
using System.Windows.Forms;
using VELRELIN;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The program started once, as Program.Main does, on a copy of the sample working folder.
    /// </summary>
    public class StartFixture
    {
        public StartFixture()
        {
            WorkingPath = Path.Combine(Path.GetTempPath(), "TCE_StartTests");
            if (Directory.Exists(WorkingPath))
                Directory.Delete(WorkingPath, true);
            Directory.CreateDirectory(WorkingPath);
            foreach (string file in Directory.GetFiles(Path.Combine(Application.StartupPath, "SampleWork")))
                File.Copy(file, Path.Combine(WorkingPath, Path.GetFileName(file)));
            MainForm = Program.CreateMainForm(WorkingPath);
            MainForm.Show();
            Application.DoEvents();
        }

        public string WorkingPath { get; private set; }

        public Form MainForm { get; private set; }

        public TCEManager Manager
        {
            get { return TCEManager.Instance; }
        }
    }

    [CollectionDefinition("Start")]
    public class StartCollection : ICollectionFixture<StartFixture>
    {
    }
}
