// Writes the blank image-list placeholders art/*.resources (the ImageStream each InitializeComponent reads).
// Run under Mono, which reads them: mcs make-imagelists.cs -r:System.Windows.Forms.dll -r:System.Drawing.dll && xvfb-run -a mono make-imagelists.exe
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
class Gen {
  static ImageListStreamer Blank(int count, int size) {
    ImageList list = new ImageList();
    list.ColorDepth = ColorDepth.Depth32Bit;
    list.ImageSize = new Size(size, size);
    for (int i = 0; i < count; i++) list.Images.Add(new Bitmap(size, size));
    ImageListStreamer streamer = list.ImageStream;
    // Mono's writer reads the streamer's own image size, which only its reader sets.
    typeof(ImageListStreamer).GetField("image_size", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(streamer, new Size(size, size));
    Image[] images = new Image[count];
    for (int i = 0; i < count; i++) images[i] = new Bitmap(size, size);
    typeof(ImageListStreamer).GetField("images", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(streamer, images);
    return streamer;
  }
  static void Write(string file, params object[] pairs) {
    using (ResourceWriter w = new ResourceWriter(file))
      for (int i = 0; i < pairs.Length; i += 2) w.AddResource((string)pairs[i], pairs[i + 1]);
  }
  static void Main() {
    Write("BottomLayout.resources", "imageList1.ImageStream", Blank(6, 16));
    Write("DesignerSurface.resources", "imageListSmall.ImageStream", Blank(3, 16), "imageListLarge.ImageStream", Blank(3, 32));
    Write("TreeViewUIPane.resources", "ImageList.ImageStream", Blank(103, 16));
  }
}
