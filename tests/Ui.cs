/*
 * Helpers that let the view tests run without a real user. Run creates an STA thread, shows a 900
 * by 600 form with the view docked to fill it, pumps pending messages and hands the view to the
 * test; any exception is captured on that thread and rethrown on the calling thread with its
 * original stack. The input helpers call the grid's protected On… handlers through reflection in
 * the order Windows Forms would, and ColorAt paints the grid into a bitmap to sample a cell's
 * colour. Sample builds the parameters and blocks that the tests fill with.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Veltelio.Postprocessor.Controls.SourceGrid;
using Veltelio.Postprocessor.Dom.Optfile;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Veltelio.Postprocessor.Controls.BlockListView.Tests
{
    /// <summary>
    /// Runs a test on a UI thread with the view docked in a shown form, and drives the grid as input would.
    /// </summary>
    public static class Ui
    {
        public static void Run(Action<uicBlockListView> a_test)
        {
            Exception error = null;
            // Windows Forms controls need a single-threaded apartment thread, which the test
            // runner's own thread may not provide.
            Thread thread = new Thread(() =>
            {
                try
                {
                    using (Form form = new Form { Width = 900, Height = 600 })
                    {
                        uicBlockListView view = new uicBlockListView { Dock = DockStyle.Fill };
                        form.Controls.Add(view);
                        form.Show();
                        // Lets the form finish showing and lay out the docked view before the test
                        // measures cell rectangles.
                        Application.DoEvents();
                        a_test(view);
                    }
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Join blocks until the test and the form's disposal have finished, so error is fully
            // set before it is read.
            thread.Join();
            if (error != null)
            {
                // Rethrowing through ExceptionDispatchInfo keeps the test thread's stack trace in
                // the reported failure.
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        /// <summary>
        /// Calls the control's protected On… method, as the control's own message handling does.
        /// </summary>
        public static void Raise(Control a_control, string a_method, EventArgs a_args)
        {
            // The method is looked up on Control by exact argument type, but Invoke dispatches
            // virtually, so overrides in the grid or its base classes run.
            typeof(Control).GetMethod(a_method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { a_args.GetType() }, null)
                .Invoke(a_control, new object[] { a_args });
        }

        public static Point Center(Grid a_grid, Position a_position)
        {
            Rectangle rect = a_grid.PositionToRectangle(a_position);
            // Integer halves: a cell at (100, 40) sized 60 by 20 gives the point (130, 50).
            return new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
        }

        public static void Move(Grid a_grid, Point a_point, MouseButtons a_button = MouseButtons.None)
        {
            // Clicks pass 0, and a drag passes the held button, so the grid sees a plain move or a
            // move with that button down.
            Raise(a_grid, "OnMouseMove", new MouseEventArgs(a_button, 0, a_point.X, a_point.Y, 0));
        }

        /// <summary>
        /// Moves to the point, then presses and releases the button there, in Windows Forms' order.
        /// </summary>
        public static void Click(Grid a_grid, Point a_point, MouseButtons a_button = MouseButtons.Left)
        {
            // The move comes first so the grid knows which cell is under the pointer before the
            // button events arrive.
            Move(a_grid, a_point);
            MouseEventArgs args = new MouseEventArgs(a_button, 1, a_point.X, a_point.Y, 0);
            Raise(a_grid, "OnMouseDown", args);
            Raise(a_grid, "OnClick", args);
            Raise(a_grid, "OnMouseClick", args);
            Raise(a_grid, "OnMouseUp", args);
        }

        public static void Click(Grid a_grid, Position a_position, MouseButtons a_button = MouseButtons.Left)
        {
            Click(a_grid, Center(a_grid, a_position), a_button);
        }

        public static void Key(Control a_control, Keys a_keyData)
        {
            // Only PreviewKeyDown and KeyDown are sent; no KeyPress or KeyUp follows.
            Raise(a_control, "OnPreviewKeyDown", new PreviewKeyDownEventArgs(a_keyData));
            Raise(a_control, "OnKeyDown", new KeyEventArgs(a_keyData));
        }

        public static Bitmap Paint(Control a_control)
        {
            // The caller owns the returned bitmap and must dispose it.
            Bitmap bitmap = new Bitmap(a_control.Width, a_control.Height);
            a_control.DrawToBitmap(bitmap, new Rectangle(0, 0, a_control.Width, a_control.Height));
            return bitmap;
        }

        /// <summary>
        /// The colour painted near the top left corner of a grid cell, clear of its border and text.
        /// </summary>
        public static Color ColorAt(Grid a_grid, Position a_position)
        {
            using (Bitmap bitmap = Paint(a_grid))
            {
                Rectangle rect = a_grid.PositionToRectangle(a_position);
                // Four pixels in from the corner lies clear of the grid lines and the cell text.
                return bitmap.GetPixel(rect.X + 4, rect.Y + 4);
            }
        }
    }

    /// <summary>
    /// Builds the blocks and items of sample lists.
    /// </summary>
    public static class Sample
    {
        public static domBlockItemParameter Parameter(int a_id, string a_name, string a_value = null)
        {
            // A missing value gives a NoValue holder; any given value is stored as an expression.
            return new domBlockItemParameter
            {
                Reference = new domParameterBase { Id = a_id, Name = a_name },
                ValueHolder = new domParameterValueHolder(a_value == null ? eParameterValueHolderType.NoValue : eParameterValueHolderType.Expression, a_value),
            };
        }

        public static domBlock Block(eBlockType a_type, params domBlockItemBase[] a_items)
        {
            domBlock block = new domBlock { BlockType = a_type };
            foreach (domBlockItemBase item in a_items)
            {
                block.Add(item);
            }
            return block;
        }

        public static domBlock Block(params domBlockItemBase[] a_items)
        {
            // Blocks built without a type are normal blocks, which show no block-type image.
            return Block(eBlockType.Normal, a_items);
        }
    }
}
