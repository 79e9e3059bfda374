/*
 * Builds and switches the coil waveform charts and handles the misfiring-criteria settings page of
 * the main form. InitGrapgPage creates a per-coil chart, a single-area chart and the criteria
 * chart. ChangeChart swaps which of the first two sits on the graphs tab, laying out one area per
 * coil through GenerateMultiCharts and resetting the shared UpdatedItems selection flags under
 * LockerTabPage. Edits in the three settings text boxes and the criteria grid are parsed into
 * ushort values and queued as single-register writes on UpdatedItems.WrittenItems under
 * LockerWritten, after which the edited field is blanked. Device values come back through the
 * On...Changed methods, which move onto the UI thread and overwrite a field only when the edit
 * flag set on Enter and cleared on Leave shows no edit in progress.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Security.Cryptography;

namespace Ignition
{
    public partial class MainForm : Form
    {
        // Chart area positions in percent of the chart: one row of 1 or 2 coils, columns of 2, 3
        // and 4 coils (the first column is wider for the axis title)
        private const float Charts2Heighth1 = 92f;
        /// <summary>
        /// With the X offsets used in GenerateMultiCharts, two columns span 1–50 and 50.5–98.5
        /// percent. Three columns span 1–34, 34.5–66.5 and 67–99. Four columns span 1–26,
        /// 26.5–50.5, 51–75 and 75.5–99.5.
        /// </summary>
        private const float Charts4Width1 = 49f;
        private const float Charts4Width2 = 48f;
        private const float Charts6Width1 = 33f;
        private const float Charts6Width2 = 32f;
        private const float Charts8Width1 = 25f;
        private const float Charts8Width2 = 24f;

        /// <summary>
        /// Lays out one chart area per coil in a grid. ChangeChart swaps it in and out of the
        /// graphs tab with _chartCoilSingle, and _activeChart references whichever one is shown.
        /// </summary>
        private Chart _chartCoilMulti;
        private Chart _chartCoilSingle;
        /// <summary>
        /// Sits on the misfiring tab. ChangeMisFiringChart rebuilds it for the current cylinder
        /// count.
        /// </summary>
        private Chart _chartConfigureMisfiring;
        /// <summary>
        /// Holds one series color per coil, indexed by coil number minus one, so coil 3 is drawn in
        /// green. The eight entries cover the largest layout GenerateMultiCharts builds.
        /// </summary>
        private Color[] _coilChartSeriesColor = new Color[]
        {
            Color.Red, Color.Blue, Color.Green, Color.DarkOrange,
            Color.Purple, Color.Brown, Color.Magenta, Color.DarkCyan
        };

        /// <summary>
        /// Each edit flag is set when its field gains focus and cleared when it loses it. While the
        /// flag is set, the matching On...Changed callback leaves the field alone, so a device
        /// refresh cannot overwrite text being typed.
        /// </summary>
        private bool _textBoxMaxCoilCurrent2EditEnabled = false;
        private bool _textBoxMisFiringCountLimitEditEnabled = false;
        private bool _textBoxMisFiringDetectionTimeEditEnabled = false;
        /// <summary>
        /// Set when a cell of the Relation column is entered. While it is set,
        /// OnMisFiringCriteriaTableChanged skips resetting an inactive row to "-".
        /// </summary>
        private bool _dgvMisFiringCiteriaRelationCellEditEnabled = false;
        /// <summary>
        /// Stops ChangeCellToComboBox from swapping a relation cell more than once per entry.
        /// CellEnter clears it just before posting the swap.
        /// </summary>
        private bool bIsComboBox = false;

        #region "IGN Graph"

        /// <summary>
        /// Creates the three charts and subscribes their mouse and paint handlers. It then shows
        /// the per-coil chart on the graphs tab with an eight-coil voltage layout on a 0–80 V
        /// scale, before any cylinder count is applied.
        /// </summary>
        private void InitGrapgPage()
        {
            // Graph Page
            _chartCoilMulti = new Chart
            {
                BackColor = Color.SkyBlue,
                BackGradientStyle = GradientStyle.TopBottom,
                Location = new Point(0, LabelCoilsVerticalDistance),
                Margin = new Padding(0),
                Size = new Size(1257, 570),
                TabIndex = 101,
                TabStop = true
            };

            // This chart is only added to the tab page later, by ChangeChart, when a single-area
            // view is chosen.
            _chartCoilSingle = new Chart
            {
                BackColor = Color.SkyBlue,
                BackGradientStyle = GradientStyle.HorizontalCenter,
                Location = new Point(0, LabelCoilsVerticalDistance),
                Margin = new Padding(0),
                Size = new Size(1257, 570),
                TabIndex = 102,
                TabStop = true
            };
            // Only the single chart and the criteria chart take mouse clicks. Both grid charts get
            // Paint handlers.
            _chartCoilSingle.MouseDown += ChartCoilSingle_MouseDown;
            _chartCoilSingle.Paint += SingleChart_Paint;
            _chartCoilMulti.Paint += MultiChart_Paint;

            tabPageCoilGraphs.Controls.Add(_chartCoilMulti);
            // _activeChart must point at the chart on the tab, because ChangeChart removes
            // whatever it references before adding the new one.
            _activeChart = _chartCoilMulti;
            GenerateMultiCharts(_chartCoilMulti, 8, "Voltage [V]");

            foreach (ChartArea ca in _activeChart.ChartAreas)
            {
                ca.AxisY.Maximum = 80d;
                ca.AxisY.Minimum = 0d;
            }

            // Setting SelectedIndex in code does not raise SelectionChangeCommitted, so
            // ChangeChart is not called from here. The combo box is simply set to match the
            // per-coil voltage view, index 1, that was just built.
            comboBoxChartSelection.SelectedIndex = 1;

            // Misfiring Creteria Chart
            _chartConfigureMisfiring = new Chart
            {
                BackColor = Color.SkyBlue,
                BackGradientStyle = GradientStyle.HorizontalCenter,
                Location = new Point(430, 20),
                Margin = new Padding(0),
                Size = new Size(820, 570),
                TabIndex = 26
            };

            #region "initial Interpolation Chart"
            Title tbt = new Title
            {
                Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, 0),
                ForeColor = Color.Navy,
                Name = "Chart Title",
                Text = "Coil Voltage and MisFiring Criteria Data"
            };
            _chartConfigureMisfiring.Titles.Add(tbt);

            _chartConfigureMisfiring.TabIndex = 100;
            _chartConfigureMisfiring.TabStop = true;
            _chartConfigureMisfiring.MouseDown += ChartConfigureMisfiring_MouseDown;
            _chartConfigureMisfiring.PostPaint += chartConfigureMisfiring_PostPaint;

            tabPageMisfiring.Controls.Add(_chartConfigureMisfiring);
            // The criteria chart starts with the same eight-coil voltage layout.
            // ChangeMisFiringChart rebuilds it later for the actual cylinder count.
            GenerateSingaleChart(_chartConfigureMisfiring, 8, "Voltage [V]");
            #endregion
        }

        /// <summary>
        /// Rebuilds the chart from scratch: one legend row along the top and, for each coil, a
        /// chart area named "Coil n" with a line series of the same name bound to it. Areas are
        /// placed in percent, with rows starting at Y = 6 below the legend. Only the first area of
        /// each row gets the Y-axis title vTitle. Counts 3, 5 and 7 use the grid of the next even
        /// count with its last cell left empty. A count outside 1–8 matches no case and leaves only
        /// the empty legend.
        /// </summary>
        private void GenerateMultiCharts(Chart chart, int cylinders, string vTitle)
        {
            //Delete and repaint all of charts
            chart.Legends.Clear();
            chart.Series.Clear();
            chart.ChartAreas.Clear();

            // The legend sits at X = 25 percent and Y = 1, 4.2 high; areas begin at Y = 6, so its
            // row of entries stays above them. ReversedSeriesOrder lists the coils from the last
            // series back to the first.
            Legend l = new Legend
            {
                Name = "LegendIndividual",
                BackColor = Color.Transparent,
                BackGradientStyle = GradientStyle.TopBottom,
                Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0),
                IsTextAutoFit = false,
                LegendStyle = LegendStyle.Row,
                LegendItemOrder = LegendItemOrder.ReversedSeriesOrder,
                Position = { Auto = false, Height = 4.2f, Width = 50f, X = Charts8Width1, Y = 1f }
            };
            chart.Legends.Add(l);

            switch (cylinders)
            {
                // A single coil takes the left part of the chart, 49 percent wide and 92 percent
                // tall from Y = 6, and carries the axis title.
                case 1:
                    {
                        //Set ChartArea1
                        ChartArea ca = new ChartArea
                        {
                            AxisX = { Title = "Time [ms]", TitleFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0), TitleForeColor = Color.Navy },
                            Name = @"Coil " + 1.ToString(CultureInfo.InvariantCulture),
                            Position =
                            {
                                Auto = false,
                                Height = Charts2Heighth1,
                                Width = Charts4Width2,
                                X = 1f,
                                Y = 6f
                            }
                        };
                        // These repeat the first-column settings used in the loops below,
                        // overriding the Charts4Width2 width given in the initializer.
                        ca.Position.Width = Charts4Width1;
                        ca.Position.X = 1f;
                        ca.AxisY = new Axis { Title = vTitle, TitleFont = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0), TitleForeColor = Color.Navy };
                        chart.ChartAreas.Add(ca);
                        Series s = new Series
                        {
                            ChartType = SeriesChartType.Line,
                            BorderWidth = 1,
                            Color = _coilChartSeriesColor[0],
                            ChartArea = ca.Name,
                            Legend = l.Name,
                            Name = @"Coil " + 1.ToString(CultureInfo.InvariantCulture)
                        };
                        chart.Series.Add(s);
                        break;
                    }

                // Two coils sit side by side at full height. X = 50.5 + 48.5 * ((i % 2) - 1) gives
                // 2 for coil 1 and 50.5 for coil 2; the first-column branch below then moves coil
                // 1 to X = 1.
                case 2:
                    {
                        for (int i = 0; i < cylinders; i++)
                        {
                            // Set ChartArea
                            ChartArea ca = new ChartArea
                            {
                                AxisX = { Title = "Time [ms]", TitleFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0), TitleForeColor = Color.Navy },
                                Name = @"Coil " + (i + 1).ToString(CultureInfo.InvariantCulture),
                                Position =
                            {
                                Auto = false,
                                Height = Charts2Heighth1,
                                Width = Charts4Width2,
                                X = 50.5f + 48.5f * ((i % 2) - 1),
                                Y = 6f
                            }
                            };
                            // The first area of each row is widened to the first-column width and
                            // gets a new titled AxisY. The other areas keep the default untitled
                            // axis.
                            if (i % 2 == 0)
                            {
                                ca.Position.Width = Charts4Width1;
                                ca.Position.X = 1f;
                                ca.AxisY = new Axis { Title = vTitle, TitleFont = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0), TitleForeColor = Color.Navy };
                            }

                            chart.ChartAreas.Add(ca);
                            Series s = new Series
                            {
                                ChartType = SeriesChartType.Line,
                                BorderWidth = 1, Color = _coilChartSeriesColor[i],
                                ChartArea = ca.Name,
                                Legend = l.Name, Name = @"Coil " + (i + 1).ToString(CultureInfo.InvariantCulture)
                            };
                            chart.Series.Add(s);
                        }
                        break;
                    }
                // Two columns of half-height areas. Y = 46 * (i / 2) + 6 puts coils 1–2 at Y = 6
                // and coils 3–4 at Y = 52. With 3 coils, only three of the four cells are filled.
                case 3:
                case 4:
                    {
                        for (int i = 0; i < cylinders; i++)
                        {
                            // Set ChartArea
                            ChartArea ca = new ChartArea
                            {
                                AxisX = { Title = "Time [ms]", TitleFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0), TitleForeColor = Color.Navy },
                                Name = @"Coil " + (i + 1).ToString(CultureInfo.InvariantCulture),
                                Position =
                            {
                                Auto = false,
                                Height = 46f,
                                Width = Charts4Width2,
                                X = 50.5f + 48.5f * ((i % 2) - 1),
                                Y = (46f * (i / 2)) + 6f
                            }
                            };
                            if (i % 2 == 0)
                            {
                                ca.Position.Width = Charts4Width1;
                                ca.Position.X = 1f;
                                ca.AxisY = new Axis { Title = vTitle, TitleFont = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0), TitleForeColor = Color.Navy };
                            }

                            chart.ChartAreas.Add(ca);
                            Series s = new Series
                            {
                                ChartType = SeriesChartType.Line,
                                BorderWidth = 1,
                                Color = _coilChartSeriesColor[i],
                                ChartArea = ca.Name,
                                Legend = l.Name,
                                Name = @"Coil " + (i + 1).ToString(CultureInfo.InvariantCulture)
                            };
                            chart.Series.Add(s);
                        }
                        break;
                    }
                // Three columns in two rows. X = 34.5 + 32.5 * ((i % 3) - 1) gives 34.5 and 67 for
                // the second and third columns, and i = 3 starts the second row at Y = 52.
                case 5:
                case 6:
                    {
                        for (int i = 0; i < cylinders; i++)
                        {
                            // Set ChartArea
                            ChartArea ca = new ChartArea
                            {
                                AxisX = { Title = "Time [ms]", TitleFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0), TitleForeColor = Color.Navy },
                                Name = @"Coil " + (i + 1).ToString(CultureInfo.InvariantCulture),
                                Position =
                            {
                                Auto = false,
                                Height = 46f,
                                Width = Charts6Width2,
                                X = 34.5f + 32.5f * ((i % 3) - 1),
                                Y = (46f * (i / 3)) + 6f
                            }
                            };
                            if (i % 3 == 0)
                            {
                                ca.Position.Width = Charts6Width1;
                                ca.Position.X = 1f;
                                ca.AxisY = new Axis { Title = vTitle, TitleFont = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0), TitleForeColor = Color.Navy };
                            }

                            chart.ChartAreas.Add(ca);
                            Series s = new Series
                            {
                                ChartType = SeriesChartType.Line,
                                BorderWidth = 1,
                                Color = _coilChartSeriesColor[i],
                                ChartArea = ca.Name,
                                Legend = l.Name,
                                Name = @"Coil " + (i + 1).ToString(CultureInfo.InvariantCulture)
                            };
                            chart.Series.Add(s);
                        }
                        break;
                    }
                // Four columns in two rows. X = 26.5 + 24.5 * ((i % 4) - 1) gives 26.5, 51 and
                // 75.5, and coil 5 (i = 4) starts the second row at X = 1, Y = 52.
                case 7:
                case 8:
                    {
                        for (int i = 0; i < cylinders; i++)
                        {
                            // Set ChartArea
                            ChartArea ca = new ChartArea
                            {
                                AxisX = { Title = "Time [ms]", TitleFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0), TitleForeColor = Color.Navy },
                                Name = @"Coil " + (i + 1).ToString(CultureInfo.InvariantCulture),
                                Position =
                            {
                                Auto = false,
                                Height = 46f,
                                Width = Charts8Width2,
                                X = 26.5f + 24.5f * ((i % 4) - 1),
                                Y = (46f * (i / 4)) + 6f
                            }
                            };
                            if (i % 4 == 0)
                            {
                                ca.Position.Width = Charts8Width1;
                                ca.Position.X = 1f;
                                ca.AxisY = new Axis { Title = vTitle, TitleFont = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0), TitleForeColor = Color.Navy };
                            }

                            chart.ChartAreas.Add(ca);
                            Series s = new Series
                            {
                                ChartType = SeriesChartType.Line,
                                BorderWidth = 1,
                                Color = _coilChartSeriesColor[i],
                                ChartArea = ca.Name,
                                Legend = l.Name,
                                Name = @"Coil " + (i + 1).ToString(CultureInfo.InvariantCulture)
                            };
                            chart.Series.Add(s);
                        }
                        break;
                    }
            }
        }
        /// <summary>
        /// Rebuilds the graphs tab for the chosen view with the current cylinder count, then moves
        /// focus to the new chart so keyboard input reaches it.
        /// </summary>
        private void comboBoxChartSelection_SelectionChangeCommitted(object sender, EventArgs e)
        {
            ChangeChart(_selectedCylinders, comboBoxChartSelection.SelectedIndex);
            _activeChart.Focus();
        }

        /// <summary>
        /// Swaps the chart on the graphs tab according to selectedIndex: 0 single-area voltage, 1
        /// per-coil voltage, 2 single-area current, 3 per-coil current. The work runs under
        /// UpdatedItems.LockerTabPage, so other code taking that lock never sees the chart or the
        /// selection flags half changed. TabPageChanged is raised for that code to notice.
        /// </summary>
        private void ChangeChart(int cylinders, int selectedIndex)
        {
            lock (UpdatedItems.LockerTabPage)
            {
                // Removing the old chart first keeps only one chart on the tab. An index outside
                // 0–3 leaves the tab with no chart.
                tabPageCoilGraphs.Controls.Remove(_activeChart);

                // reset reflex checked status
                for (int i = 0; i < 8; i++)
                {
                    // All eight flags are cleared before the chosen kind is set for coils 1 to
                    // cylinders, so switching from voltage to current leaves no voltage flag set.
                    UpdatedItems.CoilVoltagesSelection[i] = false;
                    UpdatedItems.CoilCurrentsSelection[i] = false;
                }

                UpdatedItems.TabPageChanged = true;

                switch (selectedIndex)
                {
                    case 0:
                        tabPageCoilGraphs.Controls.Add(_chartCoilSingle);
                        _activeChart = _chartCoilSingle;

                        GenerateSingaleChart(_chartCoilSingle, cylinders, "Voltage [V]");

                        //set reflex checkbox to enabled
                        for (int i = 0; i < cylinders; i++)
                        {
                            UpdatedItems.CoilVoltagesSelection[i] = true;
                        }

                        // The voltage views are fixed at 0–80; the current cases below set no Y
                        // limits.
                        foreach (ChartArea ca in _activeChart.ChartAreas)
                        {
                            ca.AxisY.Maximum = 80d;
                            ca.AxisY.Minimum = 0d;
                        }
                        break;
                    case 1:
                        tabPageCoilGraphs.Controls.Add(_chartCoilMulti);
                        _activeChart = _chartCoilMulti;

                        GenerateMultiCharts(_chartCoilMulti, cylinders, "Voltage [V]");

                        //set reflex checkbox to enabled
                        for (int i = 0; i < cylinders; i++)
                        {
                            UpdatedItems.CoilVoltagesSelection[i] = true;
                        }

                        foreach (ChartArea ca in _activeChart.ChartAreas)
                        {
                            ca.AxisY.Maximum = 80d;
                            ca.AxisY.Minimum = 0d;
                        }
                        break;
                    case 2:
                        tabPageCoilGraphs.Controls.Add(_chartCoilSingle);
                        _activeChart = _chartCoilSingle;

                        GenerateSingaleChart(_chartCoilSingle, cylinders, "Current [A]");

                        //set reflex checkbox to enabled
                        for (int i = 0; i < cylinders; i++)
                        {
                            UpdatedItems.CoilCurrentsSelection[i] = true;
                        }

                        break;
                    case 3:
                        tabPageCoilGraphs.Controls.Add(_chartCoilMulti);
                        _activeChart = _chartCoilMulti;

                        GenerateMultiCharts(_chartCoilMulti, cylinders, "Current [A]");

                        //set reflex checkbox to enabled
                        for (int i = 0; i < cylinders; i++)
                        {
                            UpdatedItems.CoilCurrentsSelection[i] = true;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilds the criteria chart for the cylinder count under the same lock and flags
        /// TabPageChanged. Afterwards only the Y maximum is fixed at 80; the minimum is left as it
        /// was.
        /// </summary>
        private void ChangeMisFiringChart(int cylinders)
        {
            lock (UpdatedItems.LockerTabPage)
            {
                GenerateSingaleChart(_chartConfigureMisfiring, cylinders, "Voltage [V]");
                UpdatedItems.TabPageChanged = true;
            }

            //re-adjust Axis Max
            foreach (ChartArea ca in _chartConfigureMisfiring.ChartAreas)
            {
                ca.AxisY.Maximum = 80d;
            }
        }

        #endregion

        #region "Misfiring Criteria Settings Page"

        /// <summary>
        /// Commits the count limit when focus leaves. If the text matches the copy saved on Enter,
        /// the edit just ends and the text stays. Otherwise, text that parses as a ushort (0–65535)
        /// is queued as a single-register write to Commands.MisFireCount; "70000" or "abc" queues
        /// nothing.
        /// </summary>
        private void textBoxMisFiringCountLimit_Leave(object sender, EventArgs e)
        {
            textBoxMisFiringCountLimit.ForeColor = Color.Black;
            if (textBoxMisFiringCountLimit.Text.Equals(_inputTextStore))
            {
                _textBoxMisFiringCountLimitEditEnabled = false;
                return;
            }

            ushort n;
            if (ushort.TryParse(textBoxMisFiringCountLimit.Text, out n))
            {
                lock (UpdatedItems.LockerWritten)
                {
                    // Enqueued under LockerWritten, the lock every write in this file takes before
                    // touching WrittenItems.
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, (ushort)Commands.MisFireCount, n,
                                                                      71));
                }
            }
            _textBoxMisFiringCountLimitEditEnabled = false;
            // The box is blanked whether or not a write was queued. With the edit flag now clear,
            // the next OnMisFiringCountLimitChanged fills it with the device's value.
            textBoxMisFiringCountLimit.Text = "";
        }

        /// <summary>
        /// Red text marks an edit in progress, and the saved text lets Leave tell whether anything
        /// changed.
        /// </summary>
        private void textBoxMisFiringCountLimit_Enter(object sender, EventArgs e)
        {
            textBoxMisFiringCountLimit.ForeColor = Color.Red;
            _textBoxMisFiringCountLimitEditEnabled = true;
            _inputTextStore = textBoxMisFiringCountLimit.Text;
        }

        /// <summary>
        /// Each keystroke runs through TextValidationInteger with a limit of 5. When that returns
        /// true, a hint from getToolTipStringInteger(5) appears above the box for 1.5 seconds,
        /// offset by half the box width minus 20 pixels.
        /// </summary>
        private void textBoxMisFiringCountLimit_KeyPress(object sender, KeyPressEventArgs e)
        {
            bool result = TextValidationInteger(sender, e, dgvMisFiringCriteria, 5);
            toolTipFromCode.Hide(textBoxMisFiringCountLimit);
            if (result)
            {
                toolTipFromCode.Show(getToolTipStringInteger(5), textBoxMisFiringCountLimit,
                    new Point(textBoxMisFiringCountLimit.Size.Width / 2 - 20, -textBoxMisFiringCountLimit.Size.Height / 2 - 22), 1500);
            }
        }

        /// <summary>
        /// May be called off the UI thread; BeginInvoke re-enters on the UI thread without blocking
        /// the caller. The text is replaced only when the user is not editing the box.
        /// </summary>
        public void OnMisFiringCountLimitChanged(string status)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StringDelegate(OnMisFiringCountLimitChanged), status);
                return;
            }
            if (!_textBoxMisFiringCountLimitEditEnabled)
            {
                textBoxMisFiringCountLimit.Text = status;
            }
        }

        /// <summary>
        /// Follows the count-limit pattern: set the flag, save the text, turn the text red.
        /// </summary>
        private void textBoxMisFiringDetectionTime_Enter(object sender, EventArgs e)
        {
            _textBoxMisFiringDetectionTimeEditEnabled = true;
            _inputTextStore = textBoxMisFiringDetectionTime.Text;
            textBoxMisFiringDetectionTime.ForeColor = Color.Red;
        }

        /// <summary>
        /// Same commit path as the count limit, writing to Commands.MisFireTime. Unchanged text
        /// ends the edit, a parsed ushort is queued, and the box is blanked either way so the
        /// device value can refill it.
        /// </summary>
        private void textBoxMisFiringDetectionTime_Leave(object sender, EventArgs e)
        {
            textBoxMisFiringDetectionTime.ForeColor = Color.Black;
            if (textBoxMisFiringDetectionTime.Text.Equals(_inputTextStore))
            {
                _textBoxMisFiringDetectionTimeEditEnabled = false;
                return;
            }

            ushort n;
            if (ushort.TryParse(textBoxMisFiringDetectionTime.Text, out n))
            {
                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, (ushort)Commands.MisFireTime, n,
                                                                      70));
                }
            }
            _textBoxMisFiringDetectionTimeEditEnabled = false;
            textBoxMisFiringDetectionTime.Text = "";
        }

        private void textBoxMisFiringDetectionTime_KeyPress(object sender, KeyPressEventArgs e)
        {
            bool result = TextValidationInteger(sender, e, dgvMisFiringCriteria, 5);
            toolTipFromCode.Hide(textBoxMisFiringDetectionTime);
            if (result)
            {
                // This hint appears 35 pixels above the box's left edge for 2 seconds.
                toolTipFromCode.Show(getToolTipStringInteger(5), textBoxMisFiringDetectionTime, new Point(0, -35), 2000);
            }
        }

        /// <summary>
        /// Uses the same UI-thread marshalling and edit guard as OnMisFiringCountLimitChanged.
        /// </summary>
        public void OnMisFiringDetectionTimeChanged(string status)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StringDelegate(OnMisFiringDetectionTimeChanged), status);
                return;
            }
            if (!_textBoxMisFiringDetectionTimeEditEnabled)
            {
                textBoxMisFiringDetectionTime.Text = status;
            }
        }

        //Maximum Coil Operation Current Setting

        private void textBoxMaxCoilCurrent2_Enter(object sender, EventArgs e)
        {
            // Starts an edit of the maximum coil current box. As with the other boxes, the saved
            // text lets Leave skip unchanged input.
            _textBoxMaxCoilCurrent2EditEnabled = true;
            _inputTextStore = textBoxMaxCoilCurrent2.Text;
            textBoxMaxCoilCurrent2.ForeColor = Color.Red;
        }

        /// <summary>
        /// Blank or whitespace-only text ends the edit without a write; this is the path taken
        /// after Esc clears the box. Otherwise the text goes through ConvertDoubleToIntegerDigits
        /// with 2 digits and must then parse as a ushort to be queued for Commands.MaxCoilCurrent.
        /// </summary>
        private void textBoxMaxCoilCurrent2_Leave(object sender, EventArgs e)
        {
            textBoxMaxCoilCurrent2.ForeColor = Color.Black;
            if (string.IsNullOrEmpty(textBoxMaxCoilCurrent2.Text.ToString().Trim()))
            {
                _textBoxMaxCoilCurrent2EditEnabled = false;
                return;
            }
            if (textBoxMaxCoilCurrent2.Text.Equals(_inputTextStore))
            {
                _textBoxMaxCoilCurrent2EditEnabled = false;
                return;
            }

            ushort n;
            if (ushort.TryParse(ConvertDoubleToIntegerDigits(textBoxMaxCoilCurrent2.Text, 2, false), out n))
            {
                lock (UpdatedItems.LockerWritten)
                {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, (ushort)Commands.MaxCoilCurrent, n,
                                                                      52));
                }
            }
            _textBoxMaxCoilCurrent2EditEnabled = false;
            // Blanked after the write so the next device update refills it.
            textBoxMaxCoilCurrent2.Text = @"";
        }

        private void textBoxMaxCoilCurrent2_KeyPress(object sender, KeyPressEventArgs e)
        {

            // Esc (character 27) cancels the edit: the box is cleared and focus dropped, which
            // fires Leave. Leave then finds blank text and writes nothing. Setting Handled keeps
            // the Esc character out of the box.
            if (e.KeyChar == (char)27)
            {
                textBoxMaxCoilCurrent2.Text = @"";
                ActiveControl = null;
                e.Handled = true;
                return;
            }

            // Validated by TextValidationDouble with 2 and 4 as its limits. When that returns
            // true, a hint from getToolTipStringDouble(2, 2) shows for 1.5 seconds.
            bool result = TextValidationDouble(sender, e, _activeChart, 2, 4, false);
            toolTipFromCode.Hide(textBoxMaxCoilCurrent2);
            if (result)
            {
                toolTipFromCode.Show(getToolTipStringDouble(2, 2), textBoxMaxCoilCurrent2, new Point(10, -35), 1500);
            }
        }

        #endregion

        #region "Misfiring Criteria Table edit events"

        /// <summary>
        /// Saves the cell's displayed text so CellEndEdit can restore it or detect no change. This
        /// shares _inputTextStore with the settings text boxes.
        /// </summary>
        private void dvgMisFiringCriteria_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (dgvMisFiringCriteria.CurrentCell.FormattedValue != null)
            {
                _inputTextStore = dgvMisFiringCriteria.CurrentCell.FormattedValue.ToString();
            }
        }

        /// <summary>
        /// Turns a finished cell edit into a register write. An emptied cell gets its previous text
        /// back, and an unchanged one is ignored. The register is Commands.MisFireTV + (row number
        /// - 1) * 3 + (column - 1), with the row number read from column 0; for example, row number
        /// 2 and column 2 give MisFireTV + 4.
        /// </summary>
        private void dvgMisFiringCriteria_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if ((dgvMisFiringCriteria.CurrentCell.FormattedValue == null) || string.IsNullOrEmpty(dgvMisFiringCriteria.CurrentCell.FormattedValue.ToString()))
            {
                dgvMisFiringCriteria.CurrentCell.Value = _inputTextStore;
                return;
            }
            if (_inputTextStore.Equals(dgvMisFiringCriteria.CurrentCell.FormattedValue.ToString()))
            {
                return;
            }
            ushort u, n;
            switch (e.ColumnIndex)
            {
                // Time column, converted with 2 digits. After queuing, the cell is blanked until
                // OnMisFiringCriteriaTableChanged refills it. If either number fails to parse, the
                // typed text stays in the cell.
                case 1:
                    if (ushort.TryParse(dgvMisFiringCriteria[0, dgvMisFiringCriteria.CurrentCell.RowIndex].FormattedValue.ToString(), out u) &&
                        ushort.TryParse(ConvertDoubleToIntegerDigits(dgvMisFiringCriteria.CurrentCell.FormattedValue.ToString(), 2, false), out n))
                    {
                        lock (UpdatedItems.LockerWritten)
                        {
                            UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, (ushort)(Commands.MisFireTV + ((u - 1) * 3) + (dgvMisFiringCriteria.CurrentCell.ColumnIndex - 1)), n,
                                                                              72));
                        }
                        dgvMisFiringCriteria.CurrentCell.Value = "";
                    }
                    break;
                // Voltage column, converted with 1 digit; otherwise handled like the time column.
                case 2:
                    if (ushort.TryParse(dgvMisFiringCriteria[0, dgvMisFiringCriteria.CurrentCell.RowIndex].FormattedValue.ToString(), out u) &&
                        ushort.TryParse(ConvertDoubleToIntegerDigits(dgvMisFiringCriteria.CurrentCell.FormattedValue.ToString(), 1, false), out n))
                    {
                        lock (UpdatedItems.LockerWritten)
                        {
                            UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, (ushort)(Commands.MisFireTV + ((u - 1) * 3) + (dgvMisFiringCriteria.CurrentCell.ColumnIndex - 1)), n,
                                                                              72));
                        }
                        dgvMisFiringCriteria.CurrentCell.Value = "";
                    }
                    break;
                // Relation column: "Above" is sent as 1 and "Below" as 0, matching how
                // OnMisFiringCriteriaTableChanged reads the third value of a triple. The cell
                // keeps its text after the write.
                case 3:
                    if (ushort.TryParse(dgvMisFiringCriteria[0, dgvMisFiringCriteria.CurrentCell.RowIndex].FormattedValue.ToString(), out u))
                    {
                        bool relationChosen = false;
                        // Anything other than "Above" or "Below" (such as "-") leaves
                        // relationChosen false, so nothing is queued for the relation column.
                        n = 0xFF;
                        if (dgvMisFiringCriteria.CurrentCell.FormattedValue.ToString().Equals(@"Above"))
                        {
                            n = 0x1;
                            relationChosen = true;
                        }
                        else if (dgvMisFiringCriteria.CurrentCell.FormattedValue.ToString().Equals(@"Below"))
                        {
                            n = 0x0;
                            relationChosen = true;
                        }

                        if (relationChosen)
                        {
                            lock (UpdatedItems.LockerWritten)
                            {
                                UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, (ushort)(Commands.MisFireTV + ((u - 1) * 3) + (dgvMisFiringCriteria.CurrentCell.ColumnIndex - 1)), n,
                                                                                  72));
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Checks keys typed into the grid's text editing control. Column 1 validates with 2 and 3,
        /// and column 2 with 1 and 3; each shows its own hint for 1.5 seconds at an offset taken
        /// from CurrentCellAddress. The relation column's combo-box control is not a TextBox, so
        /// for it the handler returns at once.
        /// </summary>
        private void TextboxNumeric3_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox textboxNumeric = sender as TextBox;
            if (textboxNumeric == null)
            {
                return;
            }
            toolTipFromCode.Hide(textboxNumeric);
            // Other columns match no case, so a handler left attached from an earlier edit does
            // nothing there.
            switch (dgvMisFiringCriteria.CurrentCell.ColumnIndex)
            {
                case 1:
                    if (DataGridViewValidationDouble(sender, e, 2, 3))
                    {
                        toolTipFromCode.Show(getToolTipStringDouble(1, 2), textboxNumeric,
                            new Point(dgvMisFiringCriteria.CurrentCellAddress.X, dgvMisFiringCriteria.CurrentCellAddress.Y - 45), 1500);
                    }
                    break;
                case 2:
                    if (DataGridViewValidationDouble(sender, e, 1, 3))
                    {
                        toolTipFromCode.Show(getToolTipStringDouble(2, 1), textboxNumeric,
                            new Point(dgvMisFiringCriteria.CurrentCellAddress.X, dgvMisFiringCriteria.CurrentCellAddress.Y - 45), 1500);
                    }
                    break;
            }
        }

        /// <summary>
        /// The grid reuses one editing control across cells, so the handler is removed before being
        /// added, keeping it attached only once; removing a handler that is not attached does
        /// nothing. Column 0, the row number, gets no handler.
        /// </summary>
        private void dvgMisFiringCriteria_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (((DataGridView)sender).CurrentCell.ColumnIndex <= 0)
            {
                return;
            }
            // detach event handler
            e.Control.KeyPress -= TextboxNumeric3_KeyPress;

            // attach event handler

            e.Control.KeyPress += TextboxNumeric3_KeyPress;
        }

        /// <summary>
        /// Takes the criteria table from the device as three triples of time, voltage and relation,
        /// so dataArray needs at least nine entries. The chart fields store time divided by 100 and
        /// voltage divided by 10 (250 gives 2.5, 123 gives 12.3). Relation is stored as true when
        /// non-zero.
        /// </summary>
        public void OnMisFiringCriteriaTableChanged(ushort[] dataArray)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UShortArrayDelegate(OnMisFiringCriteriaTableChanged), dataArray);
                return;
            }

            #region "update criteria chart series"
            for (int t = 0; t < 3; t++)
            {
                _criteriaTime[t] = dataArray[t * 3] / 100.0;
                _criteriaVoltage[t] = dataArray[t * 3 + 1] / 10.0;
                _criteriaRelation[t] = dataArray[t * 3 + 2] != 0;

                // Grid row t shows the triple chosen by the number in its column 0, not
                // necessarily triple t; a row numbered 2 reads entries 3, 4 and 5. A missing,
                // unparsable or zero number leaves the row untouched.
                object checkPresent = dgvMisFiringCriteria.Rows[t].Cells[0].FormattedValue;
                uint it;
                if (checkPresent != null && uint.TryParse(checkPresent.ToString(), out it))
                {
                    if (it > 0)
                    {
                        // A non-zero time marks the criterion active. Its values are shown, with
                        // "Below" for 0 and "Above" otherwise, and the voltage and relation cells
                        // become editable.
                        if (dataArray[((int)it - 1) * 3] > 0)
                        {
                            dgvMisFiringCriteria.Rows[t].Cells[1].Value =
                                convertDigitsToDouble(dataArray[((int)it - 1) * 3], 2);
                            dgvMisFiringCriteria.Rows[t].Cells[2].Value =
                                convertDigitsToDouble(dataArray[((int)it - 1) * 3 + 1], 1);
                            dgvMisFiringCriteria.Rows[t].Cells[3].Value =
                                dataArray[((int)it - 1) * 3 + 2] == 0 ? "Below" : "Above";

                            dgvMisFiringCriteria.Rows[t].Cells[2].ReadOnly = false;
                            dgvMisFiringCriteria.Rows[t].Cells[3].ReadOnly = false;
                        }
                        else
                        {
                            // A zero time shows "-" in the time, voltage and relation cells and
                            // locks the last two, so only the time can be entered to activate the
                            // criterion. While _dgvMisFiringCiteriaRelationCellEditEnabled is set,
                            // the reset is skipped for all three cells.
                            for (int j = 1; j < 4; j++)
                            {
                                if (!_dgvMisFiringCiteriaRelationCellEditEnabled)
                                {
                                    dgvMisFiringCriteria.Rows[t].Cells[j].Value = @"-";
                                    if (j > 1)
                                    {
                                        dgvMisFiringCriteria.Rows[t].Cells[j].ReadOnly = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #endregion
        }

        #endregion

        #region "Suspend Gui DataGridView edit routine"
        private void dataGridViewInterpo2_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
        }

        /// <summary>
        /// On entering a Relation cell that holds "Above" or "Below", the swap to a combo-box cell
        /// is posted with BeginInvoke. It then runs after the grid has finished changing its
        /// current cell, since replacing a cell during that change is not allowed. A cell showing
        /// "-" is made read-only, so no relation can be chosen for an inactive criterion.
        /// </summary>
        private void dvgMisFiringCriteria_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            SetComboBoxCellType d = ChangeCellToComboBox;
            DataGridViewCell tmpCell = dgvMisFiringCriteria.CurrentCell;
            if (e.ColumnIndex == dgvMisFiringCriteria.Columns["Relation"].Index)
            {
                _dgvMisFiringCiteriaRelationCellEditEnabled = true;
                if (dgvMisFiringCriteria.CurrentCell.FormattedValue.Equals(@"Above") ||
                    dgvMisFiringCriteria.CurrentCell.FormattedValue.Equals(@"Below"))
                {
                    dgvMisFiringCriteria.BeginInvoke(d, e.RowIndex);
                    // Cleared before the posted call runs, so ChangeCellToComboBox performs the
                    // swap for this entry.
                    bIsComboBox = false;
                    dgvMisFiringCriteria.CurrentCell = tmpCell;
                }
                else
                {
                    dgvMisFiringCriteria.CurrentCell.ReadOnly = true;
                }
            }
        }

        /// <summary>
        /// Replaces the given row's cell in the current column with a drop-down listing "Above",
        /// "Below" and "-", keeping the displayed value. Choosing "-" later queues no write in
        /// CellEndEdit. The flag stops a second posted call from swapping again.
        /// </summary>
        private void ChangeCellToComboBox(int iRowIndex)
        {
            if (bIsComboBox)
                return;

            // DisplayStyle Nothing hides the drop-down button while the cell is not being edited,
            // so it looks like the text cell it replaces.
            DataGridViewComboBoxCell cell = new DataGridViewComboBoxCell
            {
                DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing
            };
            cell.Items.AddRange("Above", "Below", "-");
            cell.Value = dgvMisFiringCriteria.CurrentCell.FormattedValue;
            dgvMisFiringCriteria.Rows[iRowIndex].Cells[dgvMisFiringCriteria.CurrentCell.ColumnIndex] = cell;
            bIsComboBox = true;
        }

        /// <summary>
        /// Because a handler is attached, the grid shows no default error dialog for a value it
        /// cannot format or parse, such as one missing from a combo cell's item list.
        /// </summary>
        private void dvgMisFiringCriteria_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }
        #endregion
    }
}
