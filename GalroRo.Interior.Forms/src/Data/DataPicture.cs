/*
 * Edits an image held as a byte array in a bound data source, showing it in a docked PictureBox. A
 * context menu offers Cut, Copy, Paste, loading from a file, saving to a file, and Delete, and
 * every one of these goes through the Image property. The Image setter disposes the image it
 * replaces and raises ImageChanged. A shared static 1x1 bitmap marks "no image": the menu treats
 * it as empty, and the binding's Parse handler turns it into DBNull. When an Image binding is
 * present, its Format handler decodes bytes into a Bitmap and its Parse handler encodes the Bitmap
 * back into bytes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace GalroRo.Interior.Forms.Data
{
	/// <summary>
	/// This is an edit control (User control) to handle binary images byte[] (bitmaps) in a BindingSource.
	/// </summary>
	[ToolboxBitmap(typeof(PictureBox))]
	public class DataPicture : UserControl
	{
		#region Private Constants/Fields

		const string cPropertyUnavailable = "This property cannot be accessed";

		private System.Windows.Forms.PictureBox	pictureBox;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem miCut;
		private System.Windows.Forms.MenuItem miCopy;
		private System.Windows.Forms.MenuItem miPaste;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.MenuItem miFromFile;
		private System.Windows.Forms.MenuItem miDelete;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem miToFile;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private IContainer components;

		#endregion

		#region Public Events

		/// <summary>
		/// Raised through OnImageChanged only when the Image setter stores a different instance.
		/// </summary>
		public event EventHandler ImageChanged;

		#endregion

		#region Public Constructors

		/// <summary>
		/// DataBindings.CollectionChanged is watched so that an Image binding added after
		/// construction still gets the byte-array converters.
		/// </summary>
		public DataPicture()
		{
			//init propertites
			InitializeComponent();

			//some sort of code to get the control to look like a control, and actually display focus cue when inactive.
			SetStyle(ControlStyles.StandardClick|ControlStyles.Selectable, true);

			
			//add the data binding collection changed event to set up the data binding fotmat/parse convert
			this.DataBindings.CollectionChanged+=new CollectionChangeEventHandler(DataBindings_CollectionChanged);
		}

		#endregion

		#region Private methods

		#region Disposal

		/// <summary>
		/// Image = null runs through the setter, which disposes the current image unless it is the
		/// shared empty bitmap.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}

				// Properly Dispose of File Assciated Images
				Image = null;
			}
			base.Dispose( disposing );
		}

		#endregion

		#region InitializeComponent

		private void InitializeComponent()
		{
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.miCut = new System.Windows.Forms.MenuItem();
			this.miCopy = new System.Windows.Forms.MenuItem();
			this.miPaste = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.miFromFile = new System.Windows.Forms.MenuItem();
			this.miToFile = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.miDelete = new System.Windows.Forms.MenuItem();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.SuspendLayout();
			// 
			// pictureBox
			// 
			this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBox.Location = new System.Drawing.Point(0, 0);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(150, 131);
			this.pictureBox.TabIndex = 0;
			this.pictureBox.TabStop = false;
			this.pictureBox.Click += new System.EventHandler(this.pictureBox_Click);
			this.pictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseDown);
			// 
			// contextMenu
			// 
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.miCut,
																						this.miCopy,
																						this.miPaste,
																						this.menuItem1,
																						this.miFromFile,
																						this.miToFile,
																						this.menuItem2,
																						this.miDelete});
			this.contextMenu.Popup += new System.EventHandler(this.contextMenu_Popup);
			// 
			// miCut
			// 
			this.miCut.Index = 0;
			this.miCut.Shortcut = System.Windows.Forms.Shortcut.CtrlX;
			this.miCut.ShowShortcut = false;
			this.miCut.Text = "Cut";
			this.miCut.Click += new System.EventHandler(this.miCut_Click);
			// 
			// miCopy
			// 
			this.miCopy.Index = 1;
			this.miCopy.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this.miCopy.ShowShortcut = false;
			this.miCopy.Text = "Copy";
			this.miCopy.Click += new System.EventHandler(this.miCopy_Click);
			// 
			// miPaste
			// 
			this.miPaste.Index = 2;
			this.miPaste.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
			this.miPaste.ShowShortcut = false;
			this.miPaste.Text = "Paste";
			this.miPaste.Click += new System.EventHandler(this.miPaste_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 3;
			this.menuItem1.Text = "-";
			// 
			// miFromFile
			// 
			this.miFromFile.Index = 4;
			this.miFromFile.Shortcut = System.Windows.Forms.Shortcut.CtrlV;
			this.miFromFile.ShowShortcut = false;
			this.miFromFile.Text = "From File ...";
			this.miFromFile.Click += new System.EventHandler(this.miFromFile_Click);
			// 
			// miToFile
			// 
			this.miToFile.Index = 5;
			this.miToFile.Text = "To File ...";
			this.miToFile.Click += new System.EventHandler(this.miToFile_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 6;
			this.menuItem2.Text = "-";
			// 
			// miDelete
			// 
			this.miDelete.Index = 7;
			this.miDelete.Shortcut = System.Windows.Forms.Shortcut.Del;
			this.miDelete.ShowShortcut = false;
			this.miDelete.Text = "Delete";
			this.miDelete.Click += new System.EventHandler(this.miDelete_Click);
			// 
			// openFileDialog
			// 
			this.openFileDialog.Filter = "All image files(*.bmp,*.gif,*.jpg,*.png,*.ico,*.emf,*.wmf)|*.bmp;*.gif;*.jpg;*.png;" +
				"*.ico;*.emf;*.wmf|Bitmap files(*.bmp,*.gif,*.jpg,*.png,*.ico)|*.bmp;*.gif;*.jpg;" +
				"*.png;*.ico|Metafiles(*.emf,*.wmf)|*.emf;*.wmf";
			this.openFileDialog.Title = "Select Image to Open";
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.Filter = "Bitmap(*.bmp)|*.bmp|Gif(*.gif)|*.gif|JPeg(*.jpg)|*.jpg|Ping(*.png)|*.png|Icon(*.ic" +
				"o)|*.ico|Window Meta File(*.wmf)|*.wmf";
			this.saveFileDialog.Title = "Select File to Save Image To";
			// 
			// DataPicture
			// 
			this.ContextMenu = this.contextMenu;
			this.Controls.Add(this.pictureBox);
			this.Name = "DataPicture";
			this.Size = new System.Drawing.Size(150, 131);
			this.ResumeLayout(false);

		}

		#endregion

		#region Overrides

		// Should return true if the control should indicate focus cues.
		protected override bool ShowFocusCues
		{
			get
			{
				return true;
			}
		}

		// This function is to handle standard clicking
		// Changes control appearance and calls standard OnEnter function
		protected override void OnEnter(System.EventArgs e)
		{
			base.OnEnter(e);
			// Focus is shown by tinting the picture box background; OnLeave restores it to the
			// control's BackColor.
			pictureBox.BackColor = SystemColors.Highlight;
		}

		// This function is to handle standard clicking
		// Changes control appearance and calls standard OnLeave function
		protected override void OnLeave(System.EventArgs e)
		{
			base.OnLeave(e);
			pictureBox.BackColor = BackColor;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Clicking the control takes focus, so the OnEnter highlight appears.
			Focus();
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			Focus();
		}

		#endregion

		#region Events

		/// <summary>
		/// The picture box fills the control, so most clicks land on it rather than on DataPicture;
		/// these handlers pass focus on to the control.
		/// </summary>
		private void pictureBox_Click(object sender, EventArgs e)
		{
			Focus();
		}

		private void pictureBox_MouseDown(object sender, MouseEventArgs e)
		{
			Focus();
		}

		private void contextMenu_Popup(object sender, EventArgs e)
		{
			Image image = Image;
			IDataObject iData = Clipboard.GetDataObject();

			// The shared empty bitmap counts as no image, so Cut, Copy, Delete and To File are
			// disabled for it; ReadOnly disables every item that would change the image.
			if (image == sEmptyBitmap)
				image = null;

			miCut.Enabled = (image != null) && !bReadOnly;
			miCopy.Enabled = (image != null);
			miPaste.Enabled = (iData != null) && !bReadOnly && iData.GetDataPresent(DataFormats.Bitmap);
			miDelete.Enabled = (image != null) && !bReadOnly;
			miToFile.Enabled = (image != null);
			miFromFile.Enabled = !bReadOnly;
		}

		private void miCut_Click(object sender, EventArgs e)
		{
			Image image = Image;

			if (image != null)
			{
				// The clipboard gets a clone, as in Copy, because the setter below disposes the
				// image it replaces.
				Clipboard.SetDataObject(image.Clone(), false);
				// Cutting leaves the shared empty bitmap rather than null, and Parse writes it
				// back to the bound data as DBNull.
				Image = sEmptyBitmap;
			}
		}

		private void miCopy_Click(object sender, EventArgs e)
		{
			Image image = Image;

			if (image != null)
			{
				Clipboard.SetDataObject(image.Clone(), false);
			}
		}

		private void miPaste_Click(object sender, EventArgs e)
		{
			IDataObject iData = Clipboard.GetDataObject();
			// The pasted bitmap becomes owned by the control, and the setter disposes it once it
			// is replaced.
			Bitmap bmp = (Bitmap) iData.GetData(DataFormats.Bitmap);
			Image = bmp;
		}

		private void miFromFile_Click(object sender, EventArgs e)
		{
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				try
				{
					// Image.FromFile keeps the file open for the image's lifetime, and the
					// setter's Dispose releases it; if loading throws, the setter never runs and
					// the current image stays.
					Image = Image.FromFile(openFileDialog.FileName);
				}
				catch (Exception) {}
			}
		}

		private void miToFile_Click(object sender, EventArgs e)
		{
			Image image = Image;

			if (image != null)
			{
				if (saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					try
					{
						// The format comes from the file extension, and any unlisted or missing
						// extension falls back to Bmp; for example, "Photo.JPG" gives "jpg", which
						// becomes Jpeg, and "scan.tif" becomes Tiff.
						ImageFormat imageFormat = ImageFormat.Bmp;

						switch (Path.GetExtension(saveFileDialog.FileName).TrimStart('.').ToLowerInvariant())
						{
							case "bmp"									: break;
							case "gif"									: imageFormat = ImageFormat.Gif; break;
							case "jpg"									: goto case "jpeg";
							case "jpeg"									: imageFormat = ImageFormat.Jpeg; break;
							case "png"									: imageFormat = ImageFormat.Png; break;
							case "tif"									: goto case "tiff";
							case "tiff"									: imageFormat = ImageFormat.Tiff; break;
							case "wmf"									: imageFormat = ImageFormat.Wmf; break;
							case "ico"									: goto case "icon";
							case "icon"									: imageFormat = ImageFormat.Icon; break;
						}
						image.Save(saveFileDialog.FileName, imageFormat);
					}
					catch (Exception ex)
					{
						// A failed save only shows a message, and the displayed image is
						// untouched.
						MessageBox.Show(this, "The image could not be saved for the following reason:\n\n" + ex.Message,
							"File Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
		}

		private void miDelete_Click(object sender, EventArgs e)
		{
			Image image = Image;
			if (image != null)
				Image = sEmptyBitmap;
		}

		private void DataBindings_CollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			//add a format and parse converter for image data
			Binding binding = DataBindings["Image"];
			if (binding != null)
			{
				binding.Format += new ConvertEventHandler(binding_Format);
				binding.Parse += new ConvertEventHandler(binding_Parse);
			}
		}

		private void binding_Format(object sender, ConvertEventArgs ev)
		{
			// Format runs from the data source to the control; an Image value passes through
			// unchanged. Null, DBNull, an empty array or bytes that fail to decode all leave the
			// shared empty bitmap, so a DBNull field shows as an empty image.
			if ((ev.Value is Image == false) && (ev.DesiredType == typeof(Image)))
			{
				byte[] data = ev.Value as byte[];
				ev.Value = sEmptyBitmap;

				if ((data != null) && (data.Length > 0))
				{
					MemoryStream mem = new MemoryStream();

					try
					{
						mem.Write(data, 0, data.Length);
						// The stream stays open: a bitmap reads from its stream for as long as it lives.
						Bitmap bitmap = new Bitmap(mem);
						ev.Value = bitmap;
					}
					catch (Exception) {}
				}
			}
		}

		private void binding_Parse(object sender, ConvertEventArgs ev)
		{
			// Parse runs from the control to the data source and encodes a real Bitmap into bytes
			// in its own raw format.
			if ((ev.Value is Bitmap) && (ev.Value != sEmptyBitmap) && (ev.DesiredType == typeof(byte[])))
			{
				Bitmap bmpSrc = (Bitmap) ev.Value;
				MemoryStream mem = new MemoryStream();
				ImageFormat imageFormat = bmpSrc.RawFormat;

				// Bitmaps built in memory, such as those pasted from the clipboard, report
				// MemoryBmp, which has no encoder to save with, so they are written as Bmp.
				if (imageFormat.Equals(ImageFormat.MemoryBmp))
					imageFormat = ImageFormat.Bmp;

				bmpSrc.Save(mem, imageFormat);
				mem.Close();
				// MemoryStream.ToArray still returns the written bytes after Close.
				ev.Value = mem.ToArray();
			}
			else
				if ((ev.Value == null) || (ev.Value == sEmptyBitmap))
				ev.Value = DBNull.Value;		//so we can filter on null values
		}

		#endregion

		#endregion

		#region Public Properties

		[Category("Appearance")]
		[Description("The image displayed in this DataPicture")]
		public Image Image
		{
			get { return pictureBox.Image; }
			set
			{
				// The check compares references, so assigning the current instance again neither
				// disposes it nor raises ImageChanged.
				if (pictureBox.Image != value)
				{
					// The shared empty bitmap is never disposed, because every DataPicture
					// instance uses it; the picture box is cleared before the new value is stored.
					if ((pictureBox.Image != null) && (pictureBox.Image != sEmptyBitmap))
					{
						pictureBox.Image.Dispose();
						pictureBox.Image = null;
					}
					pictureBox.Image = value;
					OnImageChanged();
				}
			}
		}

		[Category("Behavior")]
		[Description("Controls how the picture box will handle image placement and control sizing.")]
		public PictureBoxSizeMode SizeMode
		{
			get { return pictureBox.SizeMode; }
			set { pictureBox.SizeMode = value; }
		}

		[Category("Behavior")]
		[Description("Controls whether the image can be updated or not.")]
		public bool ReadOnly
		{
			get { return bReadOnly; }
			set { bReadOnly = value; }
		}

		/// <summary>
		/// Only the context menu's enabled states check this flag; assigning Image directly is not
		/// blocked by it.
		/// </summary>
		private bool bReadOnly = false;

		#endregion

		#region Public Properties - Dynamic

		/// <summary>
		/// Constant Image object representing an empty image.
		/// </summary>
		public static Bitmap EmptyBitmap
		{
			// Callers can compare against this instance to detect an empty image; the Image setter
			// never disposes it.
			get { return sEmptyBitmap; }
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Raise the ImageChanged event.
		/// </summary>
		protected virtual void OnImageChanged()
		{
			if (ImageChanged != null)
				ImageChanged(this, EventArgs.Empty);
		}

		#endregion

		#region Private Fields

		/// <summary>
		/// Empty image.
		/// </summary>
		static Bitmap sEmptyBitmap = new Bitmap(1, 1);

		#endregion
	}
}
