/*
 * Moves one or two Grid bottom sheets between three heights (hidden, half and full), driven by pan
 * gestures and by calls that raise one sheet while lowering the other. Inizializza stores the
 * sheets and an optional ListView, derives the heights from App.screenHeight and slides the sheet
 * to half height. It has to run before any gesture or ReUPPanel call, because those read the
 * stored grids and heights. During a pan, Running events make the sheet follow the finger through
 * TranslateTo, and the Completed event snaps it to a stop and updates the position state. Heights
 * are kept as positive numbers and applied as negative TranslationY, and both sheets share one set
 * of position and direction fields.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlleLin.ViewModels.Prenotazione.WebHospital.Alpi
{
    public class PannelViewModel : BaseViewModel
    {
        private double yHalfPosition;
        private double yFullPosition;
        private double yZeroPosition;
        private int currentPosition;
        private double currentPositionY;
        /// <summary>
        /// Direction flags, set while a drag runs and cleared when it completes. Running tests up
        /// before down, so up wins if both are set. Completed tests them in two separate ifs, so
        /// when both are set the down branch acts on the position the up branch left.
        /// </summary>
        private bool up;
        private bool down;
        /// <summary>
        /// The &amp;&amp; binds tighter than ||, so the test reads TotalY &gt;= 5, or TotalY &lt;=
        /// -5 with the flag not yet set. Either way the flag becomes true once a drag passes 5
        /// units, and nothing in this class clears it afterwards.
        /// </summary>
        private bool isTurnY;
        /// <summary>
        /// TotalY of the last completed gesture, starting at 0. Running compares the live TotalY
        /// with it to choose a direction: with valueY 0, a TotalY of -30 sets up.
        /// </summary>
        private double valueY;
        /// <summary>
        /// TranslationY read at Completed. Negating it gives the height that the nearest-stop
        /// choices in ReDownPanel and ReUPPanel measure from.
        /// </summary>
        private double y;
        protected Grid bottomSheet;
        protected Grid bottomSheet2;
        protected ListView bottomsheetListView;

        public PannelViewModel()
        {
        }

        /// <summary>
        /// Single-sheet setup. A null list view leaves any list view stored earlier in place. The
        /// 250 ms slide is not awaited, so the method returns while the sheet is still rising.
        /// </summary>
        public void Inizializza(Grid bottomSheet, ListView bottomsheetListView)
        {
            this.bottomSheet = bottomSheet;
            if (bottomsheetListView != null)
            {
                this.bottomsheetListView = bottomsheetListView;
            }

            // Example: screenHeight 800 gives half 340 and full 610, or full 575 on iOS.
            yHalfPosition = App.screenHeight / 2 - 60;
            yFullPosition = App.screenHeight - 190;
            if (Device.RuntimePlatform == "iOS")
            {
                yFullPosition = App.screenHeight - 225;
            }

            yZeroPosition = 0;
            currentPosition = 1;
            // currentPositionY is the settled height that a drag's TotalY is measured from; it
            // changes only when a gesture completes or a panel is moved programmatically.
            currentPositionY = yHalfPosition;

            if (bottomsheetListView != null)
            {
                bottomsheetListView.HeightRequest = yHalfPosition;
            }

            // A negative Y lifts the grid that many units above its layout position, so
            // -yHalfPosition shows the sheet at half height.
            _ = bottomSheet.TranslateTo(bottomSheet.X, -yHalfPosition, 250, null);
        }

        /// <summary>
        /// Two-sheet setup with the same heights as the single-sheet overload. Both sheets start at
        /// half height, and currentPosition describes them jointly from here on.
        /// </summary>
        public void Inizializza(Grid bottomSheet, Grid bottomSheet2, ListView bottomsheetListView)
        {
            this.bottomSheet = bottomSheet;
            this.bottomSheet2 = bottomSheet2;

            if (bottomsheetListView != null)
            {
                this.bottomsheetListView = bottomsheetListView;
            }

            yHalfPosition = App.screenHeight / 2 - 60;
            yFullPosition = App.screenHeight - 190;
            if (Device.RuntimePlatform == "iOS")
            {
                yFullPosition = App.screenHeight - 225;
            }

            yZeroPosition = 0;
            currentPosition = 1;
            currentPositionY = yHalfPosition;

            if (bottomsheetListView != null)
            {
                bottomsheetListView.HeightRequest = yHalfPosition;
            }

            _ = bottomSheet.TranslateTo(bottomSheet.X, -yHalfPosition, 250, null);
            _ = bottomSheet2.TranslateTo(bottomSheet.X, -yHalfPosition, 250, null);
        }

        /// <summary>
        /// tabella 1 selects bottomSheet2 and any other value selects bottomSheet. Because the
        /// method is async void, the awaits inside it let later pan events run before an earlier
        /// animation finishes.
        /// </summary>
        public async void PanGestureRecognizer_PanUpdated(PanUpdatedEventArgs e, ContentPage page, int tabella = 0)
        {
            Grid currentBottomSheet;
            if (tabella == 1)
            {
                currentBottomSheet = bottomSheet2;
            }
            else
            {
                currentBottomSheet = bottomSheet;
            }

            switch (e.StatusType)
            {
                // Android uses 250 ms slides and awaits some of them. Other platforms use 20 ms
                // slides that are mostly not awaited.
                case GestureStatus.Running:
                    if (e.TotalY >= 5 || e.TotalY <= -5 && !isTurnY)
                    {
                        isTurnY = true;
                    }

                    if (isTurnY)
                    {
                        // When TotalY equals valueY, both up and down are set.
                        if (e.TotalY <= valueY)
                        {
                            up = true;
                        }

                        if (e.TotalY >= valueY)
                        {
                            down = true;
                        }
                    }

                    if (up)
                    {
                        if (Device.RuntimePlatform == "Android")
                        {
                            // Dragging up makes TotalY negative, so currentPositionY - TotalY is
                            // the requested height. It is clamped to yFullPosition so the sheet
                            // never rises past full height.
                            if (yFullPosition < currentPositionY + (-1 * e.TotalY))
                            {
                                await currentBottomSheet.TranslateTo(currentBottomSheet.X, -yFullPosition, 250).ConfigureAwait(true);
                            }
                            else
                            {
                                // Example: settled at 340 with TotalY -100 asks for 440, so the
                                // translation is -440. With TotalY -300 the request of 640 exceeds
                                // 610, and the branch above clamps it to full.
                                await currentBottomSheet.TranslateTo(currentBottomSheet.X, (-1 * (currentPositionY + (-1 * e.TotalY))), 250).ConfigureAwait(true);
                            }
                        }
                        else
                        {
                            if (yFullPosition < currentPositionY + (-1 * e.TotalY))
                            {
                                await currentBottomSheet.TranslateTo(currentBottomSheet.X, -yFullPosition, 20).ConfigureAwait(true);
                            }
                            else
                            {
                                _ = currentBottomSheet.TranslateTo(currentBottomSheet.X, (-1 * (currentPositionY + (-1 * e.TotalY))), 20);
                            }
                        }
                    }
                    else if (down)
                    {
                        // Dragging down makes TotalY positive, so currentPositionY - TotalY is the
                        // requested height, clamped at zero. Example: settled at 340 with TotalY
                        // 400 gives -60, which falls back to yZeroPosition.
                        if (Device.RuntimePlatform == "Android")
                        {
                            if (yZeroPosition > currentPositionY - e.TotalY)
                            {
                                await currentBottomSheet.TranslateTo(currentBottomSheet.X, -yZeroPosition, 250);
                            }
                            else
                            {
                                _ = currentBottomSheet.TranslateTo(currentBottomSheet.X, -(currentPositionY - e.TotalY), 250);
                            }
                        }
                        else
                        {
                            if (yZeroPosition > currentPositionY - e.TotalY)
                            {
                                _ = currentBottomSheet.TranslateTo(currentBottomSheet.X, -yZeroPosition, 20);
                            }
                            else
                            {
                                _ = currentBottomSheet.TranslateTo(currentBottomSheet.X, -(currentPositionY - e.TotalY), 20);
                            }
                        }
                    }

                    break;
                // The snap depends on direction, not distance. Any upward drag from half ends at
                // full, and any downward drag from half hides the sheet. Only drags from hidden or
                // from full pick the nearer stop.
                case GestureStatus.Completed:
                    // Kept as the reference for the next gesture's direction test.
                    valueY = e.TotalY;
                    y = currentBottomSheet.TranslationY;

                    if (up)
                    {
                        if (currentPosition == 1)
                        {
                            _ = currentBottomSheet.TranslateTo(currentBottomSheet.X, -yFullPosition, 250);
                            currentPosition = 2;
                            currentPositionY = yFullPosition;

                            if (bottomsheetListView != null)
                            {
                                bottomsheetListView.HeightRequest = yFullPosition;
                                bottomsheetListView.HeightRequest = yFullPosition;
                            }
                        }
                        else if (currentPosition == 0)
                        {
                            // From hidden, the sheet goes to whichever of half and full is nearer
                            // its current height x. Example: TranslationY -200 gives x 200,
                            // |200-340| = 140 and |200-610| = 410, so it goes to half. A tie goes
                            // to full.
                            var x = -1 * y;
                            var y1 = Math.Abs(x - yHalfPosition);
                            var y2 = Math.Abs(x - yFullPosition);

                            if (y1 < y2)
                            {
                                _ = currentBottomSheet.TranslateTo(currentBottomSheet.X, -yHalfPosition, 250);
                                currentPosition = 1;
                                currentPositionY = yHalfPosition;

                                if (bottomsheetListView != null)
                                {
                                    bottomsheetListView.HeightRequest = yHalfPosition;
                                }
                            }
                            else
                            {
                                _ = currentBottomSheet.TranslateTo(currentBottomSheet.X, -yFullPosition, 250);
                                currentPosition = 2;
                                currentPositionY = yFullPosition;

                                if (bottomsheetListView != null)
                                {
                                    bottomsheetListView.HeightRequest = yFullPosition;
                                }
                            }
                        }
                    }

                    if (down)
                    {
                        if (currentPosition == 1)
                        {
                            _ = currentBottomSheet.TranslateTo(currentBottomSheet.X, -yZeroPosition, 250);
                            currentPosition = 0;
                            currentPositionY = yZeroPosition;
                            // The sheet is made invisible 120 ms after the 250 ms slide starts,
                            // before the slide ends.
                            await Task.Delay(120).ConfigureAwait(true);
                            currentBottomSheet.IsVisible = false;
                        }
                        else if (currentPosition == 2)
                        {
                            // From full, the sheet goes to the nearer of half and hidden. A tie
                            // hides it.
                            var x = -1 * y;
                            var y1 = Math.Abs(x - yHalfPosition);
                            var y2 = Math.Abs(x - yZeroPosition);

                            if (y1 < y2)
                            {
                                _ = currentBottomSheet.TranslateTo(currentBottomSheet.X, -yHalfPosition, 250);
                                currentPosition = 1;
                                currentPositionY = yHalfPosition;

                                if (bottomsheetListView != null)
                                {
                                    bottomsheetListView.HeightRequest = yHalfPosition;
                                }
                            }
                            else
                            {
                                _ = currentBottomSheet.TranslateTo(currentBottomSheet.X, -yZeroPosition, 250);
                                currentPosition = 0;
                                currentPositionY = yZeroPosition;
                                await Task.Delay(120).ConfigureAwait(true);
                                currentBottomSheet.IsVisible = false;
                            }
                        }
                    }

                    // Refreshed here for ReDownPanel and ReUPPanel. The snap slides above were
                    // started without awaiting, so this may not be their end value.
                    y = currentBottomSheet.TranslationY;
                    // Clearing both flags lets the next gesture decide its direction afresh.
                    up = false;
                    down = false;

                    break;
            }
        }

        /// <summary>
        /// Lowers a sheet without a gesture, using the same rules as the Completed down branch:
        /// half goes to hidden, and full goes to the nearer of half and hidden, measured from the y
        /// of the last completed gesture. A null sheet, or a position of 0, leaves everything
        /// unchanged.
        /// </summary>
        private async void ReDownPanel(int tabella)
        {
            Grid currentBottomSheet;
            if (tabella == 1)
            {
                currentBottomSheet = bottomSheet2;
            }
            else
            {
                currentBottomSheet = bottomSheet;
            }

            if (currentBottomSheet != null)
            {
                if (currentPosition == 1)
                {
                    _ = currentBottomSheet.TranslateTo(currentBottomSheet.X, -yZeroPosition, 250);
                    currentPosition = 0;
                    currentPositionY = yZeroPosition;
                    await Task.Delay(120).ConfigureAwait(true);
                    currentBottomSheet.IsVisible = false;
                }
                else if (currentPosition == 2)
                {
                    var x = -1 * y;
                    var y1 = Math.Abs(x - yHalfPosition);
                    var y2 = Math.Abs(x - yZeroPosition);

                    if (y1 < y2)
                    {
                        _ = currentBottomSheet.TranslateTo(currentBottomSheet.X, -yHalfPosition, 250);
                        currentPosition = 1;
                        currentPositionY = yHalfPosition;

                        if (bottomsheetListView != null)
                        {
                            bottomsheetListView.HeightRequest = yHalfPosition;
                        }
                    }
                    else
                    {
                        _ = currentBottomSheet.TranslateTo(currentBottomSheet.X, -yZeroPosition, 250);
                        currentPosition = 0;
                        currentPositionY = yZeroPosition;
                        await Task.Delay(120).ConfigureAwait(true);
                        currentBottomSheet.IsVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Raises the selected sheet and lowers the other one. With tabella 1, a start at hidden or
        /// half always ends at full. With tabella 0, a start at hidden goes to the nearer of half
        /// and full, and a start at half or full leaves the sheet where it is. With tabella 1 and a
        /// start at full, nothing further moves.
        /// </summary>
        public void ReUPPanel(int tabella = 0)
        {
            Grid currentBottomSheet;
            if (tabella == 1)
            {
                currentBottomSheet = bottomSheet2;
                // The other sheet is lowered first. ReDownPanel is async void, and its state
                // changes before its first await happen synchronously, so currentPosition may
                // already be 0 when it is read below. Both sheets share that single position
                // field.
                ReDownPanel(0);
            }
            else
            {
                currentBottomSheet = bottomSheet;
                ReDownPanel(1);
            }

            // currentPosition is 0 = hidden, 1 = half height, 2 = full height. The same value
            // tracks whichever sheet moved last.
            if (currentPosition == 0)
            {
                // Made visible first because lowering to hidden set IsVisible to false.
                currentBottomSheet.IsVisible = true;
                // x comes from the y of the last completed gesture, not from this sheet's current
                // translation.
                var x = -1 * y;
                var y1 = Math.Abs(x - yHalfPosition);
                var y2 = Math.Abs(x - yFullPosition);

                if (y1 < y2)
                {
                    _ = currentBottomSheet.TranslateTo(currentBottomSheet.X, -yHalfPosition, 250);
                    currentPosition = 1;
                    currentPositionY = yHalfPosition;

                    if (bottomsheetListView != null)
                    {
                        bottomsheetListView.HeightRequest = yHalfPosition;
                    }

                    // The half slide just started is replaced at once by a full-height slide, so
                    // sheet 2 ends at full from this branch.
                    if (tabella == 1)
                    {
                        _ = currentBottomSheet.TranslateTo(currentBottomSheet.X, -yFullPosition, 250);
                        currentPosition = 2;
                        currentPositionY = yFullPosition;

                        if (bottomsheetListView != null)
                        {
                            bottomsheetListView.HeightRequest = yFullPosition;
                        }
                    }
                }
                else
                {
                    _ = currentBottomSheet.TranslateTo(currentBottomSheet.X, -yFullPosition, 250);
                    currentPosition = 2;
                    currentPositionY = yFullPosition;

                    if (bottomsheetListView != null)
                    {
                        bottomsheetListView.HeightRequest = yFullPosition;
                    }
                }
            }
            else if (currentPosition == 1 && tabella == 1)
            {
                // Only tabella 1 reaches this branch, so the inner tabella test is always true and
                // both paths end at full height.
                var x = -1 * y;
                var y1 = Math.Abs(x - yHalfPosition);
                var y2 = Math.Abs(x - yFullPosition);

                if (y1 < y2)
                {
                    _ = currentBottomSheet.TranslateTo(currentBottomSheet.X, -yHalfPosition, 250);
                    currentPosition = 1;
                    currentPositionY = yHalfPosition;

                    if (bottomsheetListView != null)
                    {
                        bottomsheetListView.HeightRequest = yHalfPosition;
                    }

                    if (tabella == 1)
                    {
                        _ = currentBottomSheet.TranslateTo(currentBottomSheet.X, -yFullPosition, 250);
                        currentPosition = 2;
                        currentPositionY = yFullPosition;

                        if (bottomsheetListView != null)
                        {
                            bottomsheetListView.HeightRequest = yFullPosition;
                        }
                    }
                }
                else
                {
                    _ = currentBottomSheet.TranslateTo(currentBottomSheet.X, -yFullPosition, 250);
                    currentPosition = 2;
                    currentPositionY = yFullPosition;

                    if (bottomsheetListView != null)
                    {
                        bottomsheetListView.HeightRequest = yFullPosition;
                    }
                }
            }
        }
    }
}
