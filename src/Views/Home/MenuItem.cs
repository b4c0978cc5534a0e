/*
 * Holds one menu entry: a title, a label image string, an image source and a no-argument action,
 * all set by the constructor and changeable afterwards.
 */
using System;
using Xamarin.Forms;

namespace AlleLin.Views.Home
{
    class MenuItem
    {

        public string Title { get; set; }

        public string LabelImage { get; set; }

        public ImageSource Image { get; set; }

        public Action Action { get; set; }

        public MenuItem(string title, string labelImage, ImageSource image, Action action)
        {
            Title = title;
            LabelImage = labelImage;
            Image = image;
            Action = action;
        }
    }
}
