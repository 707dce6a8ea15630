/*
 * Installs a program by unpacking a zip archive, embedded in this assembly as a manifest resource,
 * into an IRShield folder under the user's local application data. The constructor builds a single
 * setup window entirely in code, stacking a title, description, status text, progress bar and
 * install button. Clicking the button runs the whole install, updating the same status label,
 * progress bar and button that the constructor created. On success it starts IRShield.exe from
 * that folder when the file exists and closes the window, which ends the application started by
 * Main.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO.Compression;
using System.Reflection;
using System.Diagnostics;
using System.Threading.Tasks;

namespace IRShieldSetup
{
    public class SetupWindow : Window
    {
        /// <summary>
        /// The click handler updates these three controls, so they are fields; the title and
        /// description never change after layout and stay locals.
        /// </summary>
        private ProgressBar _progressBar;
        private TextBlock _lblStatus;
        private Button _btnInstall;

        public SetupWindow()
        {
            Title = "IR Shield — سامانه نصب خودکار ویندوز";
            Width = 460;
            Height = 320;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Background = new SolidColorBrush(Color.FromRgb(10, 14, 23)); // Backdrop
            Foreground = Brushes.White;
            FontFamily = new FontFamily("Segoe UI, Tahoma, sans-serif");

            var panel = new StackPanel { Margin = new Thickness(24) };

            var lblTitle = new TextBlock
            {
                Text = "نصب IR Shield Tunnel بر روی ویندوز",
                FontSize = 16,
                FontWeight = FontWeights.Bold,
                Foreground = Brushes.White,
                Margin = new Thickness(0, 0, 0, 8)
            };
            panel.Children.Add(lblTitle);

            var lblDesc = new TextBlock
            {
                Text = "این برنامه هسته تونل، تنظیمات بازرسی بسته DPI و قوانین تفکیک سایت\u200Cهای ایرانی (.ir) را در سیستم شما پیکربندی و آماده استفاده می\u200Cکند.",
                FontSize = 11,
                TextWrapping = TextWrapping.Wrap,
                Foreground = new SolidColorBrush(Color.FromRgb(148, 163, 184)), // Muted
                LineHeight = 18,
                Margin = new Thickness(0, 0, 0, 20)
            };
            panel.Children.Add(lblDesc);

            _lblStatus = new TextBlock
            {
                Text = "آماده نصب...",
                FontSize = 12,
                Foreground = new SolidColorBrush(Color.FromRgb(52, 211, 153)), // Primary
                Margin = new Thickness(0, 0, 0, 8)
            };
            panel.Children.Add(_lblStatus);

            // The bar keeps WPF's default 0 to 100 range, which the handler's values of 30, 30 to
            // 90 and 100 rely on.
            _progressBar = new ProgressBar
            {
                Height = 14,
                Value = 0,
                Margin = new Thickness(0, 0, 0, 24),
                Foreground = new SolidColorBrush(Color.FromRgb(16, 185, 129)) // Emerald Primary
            };
            panel.Children.Add(_progressBar);

            _btnInstall = new Button
            {
                Content = "نصب و اجرای فوری IR Shield",
                Height = 44,
                Background = new SolidColorBrush(Color.FromRgb(16, 185, 129)),
                Foreground = Brushes.White,
                FontWeight = FontWeights.Bold,
                BorderThickness = new Thickness(0),
                Cursor = System.Windows.Input.Cursors.Hand
            };
            _btnInstall.Click += BtnInstall_Click;
            panel.Children.Add(_btnInstall);

            Content = panel;
        }

        /// <summary>
        /// Because this handler runs on the UI thread, each await resumes there, so the label, bar
        /// and button can be updated directly between file extractions.
        /// </summary>
        private async void BtnInstall_Click(object sender, RoutedEventArgs e)
        {
            // Disabling the button first stops a second click from starting another extraction
            // while this one awaits; the catch block re-enables it so the user can retry.
            _btnInstall.IsEnabled = false;
            _lblStatus.Text = "در حال استخراج هسته و فایل\u200Cهای اجرایی…";
            _progressBar.Value = 30;

            try
            {
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IRShield");
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                // Extract embedded zip payload
                var assembly = Assembly.GetExecutingAssembly();
                // The exact name is tried first; when it returns null, the loop takes the first
                // resource whose name ends in .zip, in the order GetManifestResourceNames lists
                // them.
                Stream zipStream = assembly.GetManifestResourceStream("IRShield_Windows.zip");
                if (zipStream == null)
                {
                    // Fallback for different project naming conventions
                    foreach (string name in assembly.GetManifestResourceNames())
                    {
                        if (name.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
                        {
                            zipStream = assembly.GetManifestResourceStream(name);
                            break;
                        }
                    }
                }

                if (zipStream != null)
                {
                    using (zipStream)
                    using (ZipArchive archive = new ZipArchive(zipStream, ZipArchiveMode.Read))
                    {
                        int count = 0;
                        // The division by total only happens inside the loop, so an empty archive
                        // never divides by zero; the bar then stays at 30 until it is set to 100.
                        int total = archive.Entries.Count;

                        foreach (ZipArchiveEntry entry in archive.Entries)
                        {
                            string destPath = Path.Combine(dir, entry.FullName);
                            // An entry with an empty Name is a directory entry whose FullName ends
                            // in a slash, so it becomes a folder rather than a file.
                            if (string.IsNullOrEmpty(entry.Name))
                            {
                                Directory.CreateDirectory(destPath);
                            }
                            else
                            {
                                // The parent folder is created here because an archive can list a
                                // file before its directory entry, or without one at all.
                                string parent = Path.GetDirectoryName(destPath);
                                if (!Directory.Exists(parent))
                                {
                                    Directory.CreateDirectory(parent);
                                }
                                // Overwrite is true so that running the installer again replaces
                                // files from an earlier install instead of failing. Each file is
                                // written off the UI thread so the window keeps repainting.
                                await Task.Run(() => entry.ExtractToFile(destPath, true));
                            }
                            count++;
                            // Update progress bar gradually
                            _progressBar.Value = 30 + (int)((count * 60.0) / total);
                        }
                    }
                }
                else
                {
                    // Without the payload there is nothing to install, so this goes to the error box.
                    throw new FileNotFoundException("IRShield_Windows.zip was not found in the setup.");
                }

                _progressBar.Value = 100;
                _lblStatus.Text = "نصب با موفقیت تکمیل شد! در حال راه\u200Cاندازی برنامه…";

                // Auto launch
                string exePath = Path.Combine(dir, "IRShield.exe");
                // The launch happens only if the archive put IRShield.exe at its root, but Close
                // runs either way, so a missing executable ends setup right after the success
                // message.
                if (File.Exists(exePath))
                {
                    Process.Start(exePath);
                }
                Close();
            }
            catch (Exception ex)
            {
                // Any failure, including the missing payload, lands here; files already extracted
                // stay in the folder, and the overwrite flag lets a retry replace them.
                MessageBox.Show($"خطا در نصب:\n{ex.Message}", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                _btnInstall.IsEnabled = true;
            }
        }

        /// <summary>
        /// WPF needs a single-threaded apartment thread for its windows; Run blocks until the
        /// application shuts down after the window closes.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            var app = new Application();
            app.Run(new SetupWindow());
        }
    }
}
