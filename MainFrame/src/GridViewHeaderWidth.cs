/*
 * Widens a ListView's last GridView column to fill the width left by the other columns, minus
 * minusValue. The work runs through the view's dispatcher at Render priority; a view with zero
 * width is skipped and any exception is swallowed.
 */
using System.Threading;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MainFrame
{
    public class GridViewHeaderWidth
    {
        public static void ExtentViewHeaderLastWidth(ListView lstview, int minusValue)
        {
            if (lstview.ActualWidth == 0) return;

            try
            {
                lstview.Dispatcher.Invoke(DispatcherPriority.Render, new SendOrPostCallback(delegate
                {
                    GridView gv = lstview.View as GridView;
                    double ActWidth = lstview.ActualWidth;
                    for (int i = 0; i < gv.Columns.Count - 1; i++)
                    {
                        ActWidth -= gv.Columns[i].ActualWidth;
                    }
                    // For example, in a 500-wide view with columns of 100 and 150, 250 is left, so
                    // the last column gets 250 minus minusValue.
                    if (ActWidth - 8 > 0)
                        gv.Columns[gv.Columns.Count - 1].Width = ActWidth - minusValue;
                }), lstview);

            }
            catch { }
        }

    }
}
