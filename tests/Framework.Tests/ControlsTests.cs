/*
 * Tests for the framework's controls. The help topic provider keeps a topic and a help file per
 * control. The global image list manager binds chosen ImageList properties of a component to a
 * shared list, and its designer editor lists and returns those properties. The Gdi helpers copy a
 * shown form to an image and stack two images. ImageHolder gives the manager and editor a
 * component to work on, and Designer serves as both descriptor context and editor service so
 * EditValue can run.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Quest.Toad.Animation;
using Quest.Toad.Controls;
using Xunit;

namespace Framework.Tests
{
    public class ImageHolder : Component
    {
        public ImageList Small { get; set; }
        public ImageList Large { get; set; }
        /// <summary>
        /// Fixed has no setter and Text is not an ImageList, so the editor test expects only Large
        /// and Small to be listed.
        /// </summary>
        public ImageList Fixed { get { return null; } }
        public string Text { get; set; }
    }

    public class ControlsTests
    {
        /// <summary>
        /// The designer's side of the editor: it checks one more property in the drop-down.
        /// </summary>
        private sealed class Designer : ITypeDescriptorContext, IWindowsFormsEditorService
        {
            public object Instance { get; set; }
            public IContainer Container { get { return null; } }
            public PropertyDescriptor PropertyDescriptor { get { return null; } }
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }
            /// <summary>
            /// Returning itself for IWindowsFormsEditorService lets the editor under test reach
            /// DropDownControl.
            /// </summary>
            public object GetService(Type serviceType) { return serviceType == typeof(IWindowsFormsEditorService) ? this : null; }
            public void CloseDropDown() { }
            public DialogResult ShowDialog(Form dialog) { return DialogResult.None; }

            public void DropDownControl(Control control)
            {
                // Ticks Large in the drop-down's single checked list, so with Small already chosen
                // the editor should return both.
                CheckedListBox list = control.Controls.OfType<CheckedListBox>().Single();
                list.SetItemChecked(list.Items.IndexOf("Large"), true);
            }
        }

        [Fact]
        public void HelpTopicsAndFilesAreKeptPerControl()
        {
            HelpTopicProvider provider = new HelpTopicProvider();
            Control control = new Control();
            provider.SetHelpTopic(control, "topic");
            provider.SetHelpFile(control, "help.chm");
            // The empty file name set after help.chm is expected to leave help.chm in place, while
            // an empty topic clears the topic and the file together.
            provider.SetHelpFile(control, "");
            Assert.Equal("topic", provider.GetHelpTopic(control));
            Assert.Equal("help.chm", provider.GetHelpFile(control));
            Assert.Equal("", provider.GetHelpTopic(new Control()));

            provider.SetHelpTopic(control, "");
            Assert.Equal("", provider.GetHelpTopic(control));
            Assert.Equal("", provider.GetHelpFile(control));
        }

        [Fact]
        public void TheManagerBindsTheChosenImageListPropertiesToTheSharedList()
        {
            GlobalImageListManager manager = new GlobalImageListManager();
            ImageHolder holder = new ImageHolder { Large = new ImageList() };
            Assert.True(manager.CanExtend(holder));
            Assert.False(manager.CanExtend(new Component()));

            // Large was given its own list but is not named, and the test expects it to end up
            // null, so properties left out are cleared.
            manager.SetGlobalImages(holder, new[] { "Small" });
            Assert.Same(GlobalComponent.Instance.ImageList, holder.Small);
            Assert.Null(holder.Large);
            Assert.Equal(new[] { "Small" }, manager.GetGlobalImages(holder));

            // A null array is expected to change nothing, while an empty array clears the stored
            // choice so GetGlobalImages returns null.
            manager.SetGlobalImages(holder, null);
            Assert.Same(GlobalComponent.Instance.ImageList, holder.Small);
            manager.SetGlobalImages(holder, new string[0]);
            Assert.Null(manager.GetGlobalImages(holder));
        }

        [Fact]
        public void TheEditorListsTheAssignablePropertiesAndReturnsTheCheckedOnes()
        {
            ImageHolder holder = new ImageHolder();
            Assert.Equal(new[] { "Large", "Small" }, GlobalImageListEditor.ImageListProperties(holder).OrderBy(n => n));

            GlobalImageListEditor editor = new GlobalImageListEditor();
            Designer designer = new Designer { Instance = holder };
            Assert.Equal(UITypeEditorEditStyle.DropDown, editor.GetEditStyle(designer));
            string[] value = (string[])editor.EditValue(designer, designer, new[] { "Small" });
            Assert.Equal(new[] { "Large", "Small" }, value);
        }

        [Fact]
        public void ControlToImageCopiesTheShownForm()
        {
            Ui.Run(() =>
            {
                using (Form form = new Form { BackColor = Color.Red, ClientSize = new Size(100, 80) })
                {
                    form.Show();
                    Ui.PumpUntil(() => form.Visible);
                    // DoEvents lets the form paint before it is copied; the pixel at the middle of
                    // the 100 by 80 client area should then be red.
                    Application.DoEvents();
                    Bitmap image = (Bitmap)Gdi.ControlToImage(form);
                    Assert.Equal(Color.Red.ToArgb(), image.GetPixel(50, 40).ToArgb());
                }
            });
        }

        [Fact]
        public void MergeImagesStacksTheSecondBelowTheFirst()
        {
            // Heights add and the width is the larger one: 40 + 60 = 100 high, max(100, 80) = 100
            // wide.
            Image merged = Gdi.MergeImages(new Bitmap(100, 40), new Bitmap(80, 60));
            Assert.Equal(new Size(100, 100), merged.Size);
        }
    }
}
