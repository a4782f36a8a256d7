using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Stubs;

namespace Cloud_Drive_Migrator.Tests
{
    /// <summary>
    /// Drives the program's own forms as a user does: every test body runs on a UI thread of its
    /// own, a timer answers each message box (recording its text), and dialogs are filled in from
    /// a timer while their ShowDialog runs.
    /// </summary>
    public abstract class Gui : IDisposable
    {
        /// <summary>
        /// Static, so the server started by the first test is reused by every later one, and the
        /// program's OneDrive hosts are pointed at its Url each time.
        /// </summary>
        private static GraphServer graph_server;

        protected readonly string root = Path.Combine(Path.GetTempPath(), "cdm_tests_" + Guid.NewGuid().ToString("N"));
        protected readonly List<string> messages = new List<string>();
        /// <summary>
        /// The answer given to Yes/No message boxes. A test can set it to No before the step that
        /// asks.
        /// </summary>
        protected DialogResult yes_no_answer = DialogResult.Yes;
        protected frmMain main;

        protected Gui()
        {
            // StandIn.Root reads this variable, so accounts and issued tokens go under this test's
            // own folder.
            Environment.SetEnvironmentVariable("CLOUD_STANDIN_ROOT", root);
            if (graph_server == null)
            {
                // Binding to port 0 lets the OS pick a free port. The listener is stopped right
                // away so that GraphServer can bind that port itself.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                graph_server = new GraphServer(port);
                graph_server.Start();
            }
            global_var_func.onedrive_graph_host = global_var_func.onedrive_login_host = graph_server.Url;
        }

        public void Dispose()
        {
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }

        /// <summary>
        /// One UI thread serves every test, as in the program: WinForms under Mono binds its
        /// synchronization context to the first thread that uses it.
        /// </summary>
        private static readonly BlockingCollection<Action> ui_queue = new BlockingCollection<Action>();

        /// <summary>
        /// Runs once per process, so every test shares one UI thread.
        /// </summary>
        static Gui()
        {
            var ui_thread = new Thread(() =>
            {
                // With this context installed, work that posts back to the synchronization
                // context, such as BackgroundWorker events, returns to this thread.
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                // Blocks until an action is queued, then runs actions one at a time in queue
                // order. As a background thread it does not keep the process alive.
                foreach (Action action in ui_queue.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true };
            ui_thread.SetApartmentState(ApartmentState.STA);
            ui_thread.Start();
        }

        /// <summary>Runs body on the UI thread with the main window open, as Program.Main does.</summary>
        protected void Run(Action body)
        {
            // A failure is caught on the UI thread and rethrown on the test thread below.
            // ExceptionDispatchInfo keeps the original stack trace.
            Exception failure = null;
            var done = new ManualResetEventSlim();
            ui_queue.Add(() =>
            {
                // A WinForms timer ticks on the UI thread. Its ticks are therefore also handled
                // inside a message box's modal loop, which lets CloseMessageBoxes answer boxes
                // that would otherwise block the body.
                var closer = new System.Windows.Forms.Timer { Interval = 50 };
                closer.Tick += (s, e) => CloseMessageBoxes();
                closer.Start();
                try
                {
                    main = new frmMain();
                    // Set once the form exists and before any test step, so credential caches and
                    // the error log are written under this test's root.
                    global_var_func.credential_files_path = Path.Combine(root, "credentials");
                    global_var_func.error_log_file_path = Path.Combine(root, "error_log.txt");
                    main.Show();
                    // Handles the messages queued by Show, such as load and paint, before the body
                    // touches the window.
                    Application.DoEvents();
                    body();
                }
                catch (Exception e)
                {
                    failure = e;
                }
                finally
                {
                    closer.Stop();
                    // The window is closed in finally, even when the body fails, so the next test
                    // queued on the shared thread starts with a fresh frmMain.
                    main.Close();
                    done.Set();
                }
            });
            // The test thread blocks here until the queued action has run to its end on the UI
            // thread.
            done.Wait();
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
        }

        private void CloseMessageBoxes()
        {
            // ToList takes a copy because setting DialogResult closes the box, which changes
            // OpenForms during the loop. Message boxes are found by type name, and their text and
            // buttons are read from non-public fields. A YesNo box gets yes_no_answer and any
            // other set of buttons gets OK.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (form.GetType().Name != "MessageBoxForm" || !form.Visible)
                    continue;
                messages.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
                var buttons = (MessageBoxButtons)form.GetType().GetField("msgbox_buttons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                form.DialogResult = buttons == MessageBoxButtons.YesNo ? yes_no_answer : DialogResult.OK;
            }
        }

        protected static T Field<T>(object form, string name)
        {
            // Type.GetField looks up only the runtime type's fields here, so a private field
            // declared in a base class is not found. A missing name gives null, and the following
            // GetValue throws.
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(form);
        }

        protected static void Click(object form, string button)
        {
            Field<Button>(form, button).PerformClick();
        }

        /// <summary>Runs steps on the dialog of type T once it shows; open_it is what opens it.</summary>
        protected static void OnDialog<T>(Action open_it, Action<T> steps) where T : Form
        {
            // The timer starts before open_it because ShowDialog blocks until the dialog closes,
            // and the ticks run inside its modal loop. The watcher stops itself before steps so
            // the steps run only once. The Stop after open_it covers a dialog that never appeared.
            var watcher = new System.Windows.Forms.Timer { Interval = 50 };
            watcher.Tick += (s, e) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (dialog == null)
                    return;
                watcher.Stop();
                steps(dialog);
            };
            watcher.Start();
            open_it();
            watcher.Stop();
        }

        protected static void WaitFor(Func<bool> condition, int seconds = 60)
        {
            DateTime until = DateTime.Now.AddSeconds(seconds);
            // Polls every 20 ms and pumps messages between checks so UI work, timers and worker
            // completions go on. If the condition is still false after the given seconds, it
            // throws TimeoutException.
            while (!condition())
            {
                if (DateTime.Now > until)
                    throw new TimeoutException("Condition not met in " + seconds + " s");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>Creates an account of the stand-in with the given files (content: the path).</summary>
        protected string Account(string service, string account, params string[] files)
        {
            string folder = StandIn.AccountFolder(service, account);
            foreach (string file in files)
            {
                // File names may contain subfolders, which are created first. Each file's content
                // is its own relative path, for example "a.txt" holds the text a.txt.
                string path = Path.Combine(folder, file);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, file);
            }
            return folder;
        }

        /// <summary>
        /// Builds the credential folder code from the side letter, these two letters and A or S for
        /// admin. For example, a non-admin DropBox destination gives "D"+"DB"+"S" = DDBS.
        /// </summary>
        private static readonly Dictionary<string, string> folder_letters = new Dictionary<string, string> { { "GDrive", "GD" }, { "OneDrive", "OD" }, { "DropBox", "DB" } };

        /// <summary>Signs in with the stand-in, then picks the drive, logs in and adds it in the dialog.</summary>
        protected void LoginAndAdd<T>(string button, string side, string type, string id, bool admin, Action<T> after_login) where T : Form
        {
            SignIn.Write(global_var_func.credential_files_path, side + folder_letters[type] + (admin ? "A" : "S"), id);
            OnDialog<T>(() => Click(main, button), dialog =>
            {
                var combo = Field<ImageComboBox.ImageComboBox>(dialog, "selectDriveComboBox");
                // Selects the item whose text equals type. If no item matches, IndexOf gives -1
                // and the selection is cleared.
                combo.SelectedIndex = combo.Items.Cast<object>().Select(i => i.ToString()).ToList().IndexOf(type);
                Field<TextBox>(dialog, "driveIdTextBox").Text = id;
                if (admin)
                    Field<CheckBox>(dialog, "adminOptionCheckBox").Checked = true;
                Click(dialog, "loginButton");
                if (after_login != null)
                    after_login(dialog);
                // Add is clicked only if the dialog is still shown after login and after_login. If
                // either has already closed it, nothing more is done.
                if (dialog.Visible)
                    Click(dialog, "addButton");
            });
        }

        protected void AddSource(string type, string id)
        {
            LoginAndAdd<frmAddSourceDrive>("addSourceDriveButton", "S", type, id, false, null);
        }

        protected void AddAdminSource(string type, string id, Action<frmAddSourceDrive> pick_users)
        {
            LoginAndAdd("addSourceDriveButton", "S", type, id, true, pick_users);
        }

        protected void AddDestination(string type, string id)
        {
            LoginAndAdd<frmAddDestinationDrive>("addDestinationDriveButton", "D", type, id, false, null);
        }

        protected static void CheckUsers(frmAddSourceDrive dialog, params string[] users)
        {
            foreach (ListViewItem item in Field<ListView>(dialog, "userAccountsListView").Items)
                item.Checked = users.Contains(item.Text);
        }

        protected static List<string> ListedUsers(frmAddSourceDrive dialog)
        {
            return Field<ListView>(dialog, "userAccountsListView").Items.Cast<ListViewItem>().Select(i => i.Text).ToList();
        }

        /// <summary>Every node of the tree as "drive/folder/file".</summary>
        protected List<string> Tree()
        {
            var paths = new List<string>();
            // The delegate is declared before it is assigned so that the lambda can call itself
            // for child nodes.
            Action<TreeNodeCollection, string> walk = null;
            walk = (nodes, prefix) =>
            {
                foreach (TreeNode node in nodes)
                {
                    paths.Add(prefix + node.Text);
                    walk(node.Nodes, prefix + node.Text + "/");
                }
            };
            walk(main.sourceDrivesTreeView.Nodes, "");
            return paths;
        }

        protected void WaitForTree(params string[] paths)
        {
            WaitFor(() => paths.All(Tree().Contains));
            // After all paths appear, a short pause and one more pump let messages queued in the
            // meantime be handled before the test uses the nodes.
            Thread.Sleep(200);
            Application.DoEvents();
        }

        protected TreeNode Node(string path)
        {
            TreeNodeCollection nodes = main.sourceDrivesTreeView.Nodes;
            TreeNode node = null;
            foreach (string part in path.Split('/'))
            {
                // Matches each path part by exact node text. First throws
                // InvalidOperationException if a part is missing.
                node = nodes.Cast<TreeNode>().First(n => n.Text == part);
                nodes = node.Nodes;
            }
            return node;
        }

        /// <summary>Clicks Migrate and waits for the message that ends the run (or refuses it).</summary>
        protected string Migrate()
        {
            // Cleared so that the wait sees only messages from this run. If the program refuses to
            // start, the worker is not busy, so the refusal message alone ends the wait.
            messages.Clear();
            Click(main, "migrateButton");
            WaitFor(() => messages.Count > 0 && main.migrationBackgroundWorker.IsBusy == false);
            return messages.Last();
        }
    }
}
