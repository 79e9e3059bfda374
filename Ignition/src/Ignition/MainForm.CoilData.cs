/*
 * Handles device callbacks and user actions for the coil, date/time and event log parts of the
 * main form. Callbacks from other threads repost themselves to the UI thread with BeginInvoke,
 * then drive indicator lamps, the device clock display and the coil voltage and current charts.
 * Coil current traces build up per round in _currX/_currY and the peak arrays xVals/yVals; the
 * axes are rescaled and every trace is bound once the last coil of the round arrives. Event log
 * pages are loaded by SQL that uses the page head and tail log ids. GenerateSingaleChart has to
 * create the series named "Coil 1".."Coil n" before the data handlers bind points to them by name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;
using Bulb;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Runtime.CompilerServices;

// log4net interface.
using log4net;

using System.Windows.Forms.DataVisualization.Charting;
using System.Linq;
using System.ComponentModel.Design;
using System.Security.Cryptography;

namespace Ignition
{
    public partial class MainForm : Form
    {
        // Coil chart on the coil graphs tab and the last coil current round
        private Chart _activeChart;
        /// <summary>
        /// Keyed by 1-based coil number, this holds the dwell-time axis of each coil's current
        /// trace for the current round. Coil 0 arriving replaces both dictionaries.
        /// </summary>
        private Dictionary<int, double[]> _currX = new Dictionary<int, double[]>();
        /// <summary>
        /// Current values for each coil in the round, using the same 1-based keys as _currX, so the
        /// two always gain entries together.
        /// </summary>
        private Dictionary<int, double[]> _currY = new Dictionary<int, double[]>();
        /// <summary>
        /// Indexed by 0-based coil, this holds the largest time value of each coil's latest current
        /// trace. The array length is the coil count that marks the end of a round.
        /// </summary>
        private double[] xVals;
        /// <summary>
        /// Peak current of each coil's latest trace, by 0-based coil index. It sets the Y-axis
        /// range once a round is complete.
        /// </summary>
        private double[] yVals;
        /// <summary>
        /// Full time span of one 256-sample voltage trace. While it is zero or negative, voltage
        /// data is not plotted.
        /// </summary>
        private double _coilVoltageMeasurePeriod;
        /// <summary>
        /// Base folder for the checkbox images in the pngs subfolder that the chart legends show.
        /// </summary>
        private string applicationPath;

        // Event log paging
        private int _dgvLogIdHead;
        /// <summary>
        /// Log id bounding the newest edge of the page shown. Previous-page looks for rows newer
        /// than this id.
        /// </summary>
        private int _dgvLogIdPageHead;
        /// <summary>
        /// Log id bounding the oldest edge of the page shown. Next-page asks for rows with smaller
        /// ids.
        /// </summary>
        private int _dgvLogIdPageTail;
        private bool _eventLogUpdateEnabled = false;

        /// <summary>
        /// Set by the first date/time callback, so the clock drift check and its prompt happen at
        /// most once.
        /// </summary>
        private bool _deviceTimeSynchronized = false;
        /// <summary>
        /// Dialog instance that receives live device and host times while
        /// _synchronizeTimeFormOpened is true.
        /// </summary>
        private FormSynchronizeTime formsynchronizeTime;

        // Divider positions, set in groupBoxCylinderParas_Paint and grpMisFiringPaint
        private int CylinderParasDrawLineVx1;
        private int CylinderParasDrawLineVx2;
        private int CylinderParasDrawLineVx3;
        /// <summary>
        /// Bottom of the group box in its parent's coordinates, used as the end of each vertical
        /// divider.
        /// </summary>
        private int CylinderParasDrawLineYEnd;

        #region "Delegate callback"
        /// <summary>
        /// Shows one deviation lamp per cylinder from bit i of dataArray[0]. Only the first byte is
        /// read, so at most eight cylinders are covered. If the cylinder combo text is not an
        /// integer, the lamps keep their current state.
        /// </summary>
        public void OnCurrentDeviationMaskChanged(byte[] dataArray)
        {
            if (this.InvokeRequired)
            {
                // BeginInvoke does not wait, so the caller returns before the lamps change. The
                // handler then runs again on the UI thread, where InvokeRequired is false.
                this.BeginInvoke(new ByteArrayDelegate(OnCurrentDeviationMaskChanged), new object[] { dataArray });
                return;
            }

            Int32 numberOfCylinders;

            if (Int32.TryParse(comboBoxCylinders.Text, out numberOfCylinders))
            {
                // turn off them all
                for (Int32 i = 0; i < 8; i++)
                {
                    // Clearing all eight first turns off any lamp above a newly reduced cylinder
                    // count.
                    lblCoilCurrentDeviation[i].On = false;
                }

                // bits go from lower order to upper order
                for (Int32 i = 0; i < numberOfCylinders; i++)
                {
                    // For example, mask 0x05 with 4 cylinders turns on lamps 0 and 2 and leaves
                    // lamps 1 and 3 off.
                    lblCoilCurrentDeviation[i].On = ((dataArray[0] & (1 << i)) == (1 << i));
                }
            }
        }

        public void OnMisfiringMaskChanged(byte[] dataArray)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ByteArrayDelegate(OnMisfiringMaskChanged), new object[] { dataArray });
                return;
            }
            // For users who are not advanced the misfiring lamps are left unchanged.
            if (!CommPort.IsAdvancedUser)
            {
                return;
            }
            Int32 numberOfCylinders;

            if (Int32.TryParse(comboBoxCylinders.Text, out numberOfCylinders))
            {
                // turn off them all
                for (Int32 i = 0; i < 8; i++)
                {
                    lblCoilMisfiring[i].On = false;
                }

                for (Int32 i = 0; i < numberOfCylinders; i++)
                {
                    lblCoilMisfiring[i].On = ((dataArray[0] & (1 << i)) == (1 << i));
                }
            }
        }

        /// <summary>
        /// Expects dataArray as hour, minute, second, day, month, year in elements 0 to 5. Builds a
        /// date string, parses it in the current culture and shows it in the menu. It then passes
        /// device and host times to an open sync dialog, and on the first call only, offers to
        /// resync when the two differ by more than a minute.
        /// </summary>
        public void OnDateTimeChanged(ushort[] dataArray)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new UShortArrayDelegate(OnDateTimeChanged), new object[] { dataArray });
                return;
            }

            string timeString = dataArray[0].ToString("00") + ":" + dataArray[1].ToString("00") + ":" + dataArray[2].ToString("00");
            string stringDisplay = dataArray[5].ToString("0000") + "/" + dataArray[4].ToString("00") + "/" + dataArray[3].ToString("00") + "   " + timeString;
            DateTime devieTimestamp;
            bool devieTimestampValid = true;
            // If parsing fails, TryParse leaves devieTimestamp at DateTime.MinValue. That value
            // still flows into the difference and the dialog, with the valid flag set to false.
            if (!DateTime.TryParse(stringDisplay, out devieTimestamp))
            {
                lbMenuItemDateTimeValue.Text = "xxxx-xx-xx xx:xx:xx";
                devieTimestampValid = false;
            }
            else
            {
                string deviceTimeStringDisplay = devieTimestamp.ToShortDateString() + "   " + devieTimestamp.ToLongTimeString();
                lbMenuItemDateTimeValue.Text = deviceTimeStringDisplay;
            }
            DateTime hostTimestamp = DateTime.Now;
            TimeSpan duration;
            // The result is positive when the host clock is ahead of the device.
            duration = hostTimestamp.Subtract(devieTimestamp);
            DateTime[] timeStamps = { devieTimestamp, hostTimestamp };
            if (_synchronizeTimeFormOpened)
            {
                formsynchronizeTime.UpdateDateTimes(timeStamps, devieTimestampValid);
            }

            if (_deviceTimeSynchronized)
            {
                return;
            }

            // The flag is set before the modal dialog opens. Callbacks that run while it is shown
            // then return early and cannot stack a second prompt.
            _deviceTimeSynchronized = true;
            // if timestamp difference greater than one minutes, then notify user whether nessesary to resynchronize.
            if (duration.TotalSeconds > 60 || duration.TotalSeconds < -60)
            {
                formsynchronizeTime = new FormSynchronizeTime();
                formsynchronizeTime.InitSettings(this);
                // ShowDialog blocks this handler. Only OK queues a write of the host time to the
                // device.
                if (formsynchronizeTime.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    SynchronizeDeviceTime();
                }
            }                        
        }

        /// <summary>
        /// Linear scan that starts from element 0. An empty array throws, so callers must pass at
        /// least one value.
        /// </summary>
        private double GetMax(double[] numbers)
        {
            double max = numbers[0];
            for (int i = 0; i < numbers.Length; i++)
            {
                if (max < numbers[i]) max = numbers[i];
            }
            return max;
        }

        /// <summary>
        /// Same scan for ushort values. Used on the copied dwell times.
        /// </summary>
        private ushort GetMax(ushort[] numbers)
        {
            ushort max = numbers[0];
            for (int i = 0; i < numbers.Length; i++)
            {
                if (max < numbers[i]) max = numbers[i];
            }
            return max;
        }

        /// <summary>
        /// Removes the element at the specifed index of a given array.<br />
        /// </summary>
        /// <typeparam name="T">the type</typeparam>
        /// <param name="arr">the array</param>
        /// <param name="index">a zero-based array index</param>
        public static void RemoveAt<T>(ref T[] arr, int index)
        {
            // Shifts every element after index down one place, then shrinks by one. For example,
            // [a,b,c,d] with index 1 becomes [a,c,d]. Array.Resize creates a new array and stores
            // it through ref, so only the caller's variable sees the shorter array.
            for (int a = index; a < arr.Length - 1; a++)
            {
                // moving elements downwards, to fill the gap at [index]
                arr[a] = arr[a + 1];
            }
            // finally, let's decrement Array's size by one
            Array.Resize(ref arr, arr.Length - 1);
        }

        /// <summary>
        /// Turns a 256-sample voltage trace into chart points and binds them to the matching "Coil
        /// n" series in both the active chart and the misfiring chart. dataArray must hold at least
        /// 256 values.
        /// </summary>
        public void OnCoilVoldageDataChanged(ushort[] dataArray, int whichCoil)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new UShortArrayAndIndexDelegate(OnCoilVoldageDataChanged), new object[] { dataArray, whichCoil });
                return;
            }

            //------update uC--------
            double[] xData = new double[256];
            double[] yData = new double[256];

            if (_coilVoltageMeasurePeriod <= 0) return;
            for (int i = 0; i < 256; i++)
            {
                // Samples are spaced evenly and end at the full period. For example, a period of
                // 5.12 gives x values 0.02, 0.04 … 5.12.
                xData[i] = (_coilVoltageMeasurePeriod / 256) * (i + 1);
                // Raw values are tenths, so 455 plots as 45.5.
                yData[i] = ((double)dataArray[i]) / 10;
            }            

            // Coils beyond the selected cylinder count are ignored. The check comes after the
            // arrays are filled, so that work is done for them too.
            if (whichCoil >= _selectedCylinders) return;
            
            foreach (ChartArea area in _activeChart.ChartAreas)
            {
                // Fixing the Y range at 0 to 80 lets voltage traces be compared across coils. The
                // misfiring chart's axes are not changed here.
                area.AxisY.Maximum = 80;  
                area.AxisY.Minimum = 0;
            }
            // Coil indices 0 to 7 map to series "Coil 1" to "Coil 8", and any other index binds
            // nothing. Both charts need a series with that name.
            switch (whichCoil)
            {
                case 0:
                    _activeChart.Series["Coil 1"].Points.DataBindXY(xData, yData);
                    _chartConfigureMisfiring.Series["Coil 1"].Points.DataBindXY(xData, yData);
                    break;
                case 1:
                    _activeChart.Series["Coil 2"].Points.DataBindXY(xData, yData);
                    _chartConfigureMisfiring.Series["Coil 2"].Points.DataBindXY(xData, yData);
                    break;
                case 2:
                    _activeChart.Series["Coil 3"].Points.DataBindXY(xData, yData);
                    _chartConfigureMisfiring.Series["Coil 3"].Points.DataBindXY(xData, yData);
                    break;
                case 3:
                    _activeChart.Series["Coil 4"].Points.DataBindXY(xData, yData);
                    _chartConfigureMisfiring.Series["Coil 4"].Points.DataBindXY(xData, yData);
                    break;
                case 4:
                    _activeChart.Series["Coil 5"].Points.DataBindXY(xData, yData);
                    _chartConfigureMisfiring.Series["Coil 5"].Points.DataBindXY(xData, yData);
                    break;
                case 5:
                    _activeChart.Series["Coil 6"].Points.DataBindXY(xData, yData);
                    _chartConfigureMisfiring.Series["Coil 6"].Points.DataBindXY(xData, yData);
                    break;
                case 6:
                    _activeChart.Series["Coil 7"].Points.DataBindXY(xData, yData);
                    _chartConfigureMisfiring.Series["Coil 7"].Points.DataBindXY(xData, yData);
                    break;
                case 7:
                    _activeChart.Series["Coil 8"].Points.DataBindXY(xData, yData);
                    _chartConfigureMisfiring.Series["Coil 8"].Points.DataBindXY(xData, yData);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds a 32-point current trace for one coil and records its peaks. It collects the
        /// trace into the round's dictionaries. When the last coil of the round arrives and the
        /// chart selection index is above 1, it rescales the axes and binds every collected trace.
        /// </summary>
        public void OnCoilCurrentDataChanged(ushort[] dataArray, int whichCoil)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new UShortArrayAndIndexDelegate(OnCoilCurrentDataChanged), new object[] { dataArray, whichCoil });
                return;
            }
               
            double[] currData = new double[32];
            double[] coilVolt = new double[32];

            if (whichCoil >= _selectedCylinders) 
                return;

            //------------------for update value-------------
            for (int i = 0; i < 32; i++)
            {
                // The time axis divides the coil's actual dwell time into 32 steps. Values are
                // then scaled by 1/100, so a dwell of 320 gives points 0.1, 0.2 … 3.2.
                double thisCurrentCoilVolt = _actualDwellTime[whichCoil] / 32.0 * (i + 1);
                coilVolt[i] = thisCurrentCoilVolt / 100;
                // Raw current is in hundredths, so 250 plots as 2.5.
                currData[i] = ((double)dataArray[i]) / 100;
            }

            xVals[whichCoil] = GetMax(coilVolt);
            yVals[whichCoil] = GetMax(currData);

            // Coil 0 starts a new round with empty dictionaries. If a round does not begin with
            // coil 0, its traces are added to the previous round's.
            if (whichCoil == 0)
            {
                _currX = new Dictionary<int, double[]>();
                _currY = new Dictionary<int, double[]>();
            }
            // A coil that arrives twice in one round keeps its first trace, and the repeat is
            // dropped before any rescaling.
            if (_currY.ContainsKey(whichCoil + 1)) return;
            _currY.Add(whichCoil + 1, currData);
            _currX.Add(whichCoil + 1, coilVolt);

            // The round is complete only when the 1-based coil number equals xVals.Length.
            if ((comboBoxChartSelection.SelectedIndex > 1) && (whichCoil + 1 == xVals.Length))
            {
                double xMax = GetMax(xVals);
                double yMax = GetMax(yVals);
                int indexcoil = Array.IndexOf(yVals, yMax) + 1;
                double Maxi = 0.0;
                string selectCoil = "Coil " + indexcoil.ToString();
                double interval = 0.0;
                ushort[] dwellTime = new ushort[_selectedCylinders];
                // Only the first _selectedCylinders dwell times are copied, so unused channels
                // cannot raise the maximum.
                Array.Copy(_actualDwellTime, dwellTime, _selectedCylinders);
                double actualMaxDwell = 0;
                // If the text box is not a number, the value stays 0 and the stored dwell maximum
                // is used instead.
                double.TryParse(textBoxDwellTime.Text.ToString(), out actualMaxDwell);
                double dwellTimeMax = GetMax(dwellTime) / 100.0;
                dwellTimeMax = (((actualMaxDwell) > (dwellTimeMax)) ? (actualMaxDwell) : (dwellTimeMax));
                // Trims the axis end to one decimal. Take 3.25: the remainder string is "0.25",
                // which becomes ".25" with no '0'. dwellTimeMax becomes 3.35, and dropping the
                // last character gives chartXMax 3.3. For 3.5 the remainder string "0.5" is too
                // short, so chartXMax stays 3.5.
                double dwTimeFlr = Math.Floor(dwellTimeMax);
                double dwTimeRem = dwellTimeMax - dwTimeFlr;
                double chartXMax = dwellTimeMax;
                string rem = dwTimeRem.ToString();
                if (dwTimeRem > 0 && rem.Length > 3)
                {
                    rem = rem.Substring(1);
                    if (rem.LastIndexOf('0') < 2)
                    {
                        dwellTimeMax = dwellTimeMax + 0.1;
                        var maxTextLength = dwellTimeMax.ToString().Length;
                        double.TryParse(dwellTimeMax.ToString().Substring(0, maxTextLength - 1), out chartXMax);
                    }
                }
                
                // Rescaling and binding happen only when the longest trace fits within chartXMax.
                // Otherwise nothing from this round is drawn.
                if (xMax <= chartXMax)
                {
                    foreach (ChartArea area in _activeChart.ChartAreas)
                    {
                        // A Y maximum that is unset (NaN) or not positive is first seeded with the
                        // peak current.
                        if (double.IsNaN(area.AxisY.Maximum) || (area.AxisY.Maximum <= 0))
                            area.AxisY.Maximum = yMax;
                        if ((area.AxisX.Maximum != chartXMax) || double.IsNaN(area.AxisX.Maximum))
                            area.AxisX.Maximum = chartXMax;

                        // Keeps about 1 unit of headroom above the peak current. With Max 10 and
                        // peak 5 (dis 5), Max becomes 6. With peak 14 (dis −4), Maxi is 15. Only
                        // the last area's values survive the loop.
                        double dis = area.AxisY.Maximum - yMax;
                        if (dis >= 2) Maxi = area.AxisY.Maximum - (dis - 1);
                        else if (dis <= 0.1) Maxi = area.AxisY.Maximum - (dis - 1);
                        else Maxi = area.AxisY.Maximum;

                        // Keeps the last area's Y interval so it can be applied again to areas
                        // whose maximum changes.
                        interval = area.AxisY.Interval;

                    }
                    if (Maxi > 0)
                    {
                        foreach (ChartArea area in _activeChart.ChartAreas)
                        {
                            if (area.AxisY.Maximum != Maxi)
                            {
                                // Rounds the new maximum up to a whole number. A Maxi of 6.3
                                // becomes 7, and 6 stays 6.
                                double yMaxFlr = Math.Floor(Maxi);
                                double yMaxRem = Maxi - yMaxFlr;
                                if (yMaxRem == 0) area.AxisY.Maximum = Maxi;
                                else if (yMaxRem > 0) area.AxisY.Maximum = yMaxFlr + 1;
                                if (interval != 0) area.AxisY.Interval = interval;
                            }
                        }
                    }

                    // Walks every coil collected this round. Area index key−1 is adjusted only
                    // when the chart has that many areas, so a one-area chart gets only coil 1's
                    // area changed.
                    foreach (KeyValuePair<int, double[]> dir in _currX)
                    {
                        string selectCoilres = "Coil " + dir.Key.ToString();
                        double YMax = GetMax(_currY[dir.Key]);
                        if (_activeChart.ChartAreas.Count >= dir.Key)
                        {
                            _activeChart.ChartAreas[dir.Key - 1].AxisX.Maximum = chartXMax;
                            // This extra headroom applies only when Maxi came out negative and the
                            // peak is above that area's maximum. It then sets the maximum to
                            // peak+1 and logs the values.
                            if ((Maxi < 0) && (yMax > _activeChart.ChartAreas[dir.Key - 1].AxisY.Maximum))
                            {
                                _activeChart.ChartAreas[dir.Key - 1].AxisY.Maximum = yMax + 1;
                                Log.Info(string.Format("{0}, mx->{1},ChartMaxX->{2},my->{3} ,ChartMaxY->{4}", selectCoilres, dwellTimeMax, _activeChart.ChartAreas[dir.Key - 1].AxisX.Maximum, yMax, _activeChart.ChartAreas[dir.Key - 1].AxisY.Maximum));
                            }
                        }
                        if (_currY.ContainsKey(dir.Key))
                        {
                            // Rebinding replaces the series' previous points with this round's
                            // trace.
                            _activeChart.Series[selectCoilres].Points.DataBindXY(dir.Value, _currY[dir.Key]);
                        }
                    }
                    
                }
            }
        }

        #endregion

        //set the flag of event log page update status
        public void SetEventLogUpdateEnabled(bool status)
        {
            _eventLogUpdateEnabled = status;
        }

        //check the flag of event log is updating status
        public bool GetEventLogUpdateEnabled()
        {
            return _eventLogUpdateEnabled;
        }

        private void buttonSetLogParas_Click(object sender, EventArgs e)
        {
            SetLogParameters();
        }

        /// <summary>
        /// Loads the page of older records. It selects rows with ids below the current page tail,
        /// newest first, limited to the page size. A page size of 0 does nothing.
        /// </summary>
        private void buttonNextPage_Click(object sender, EventArgs e)
        {
            int viewedRecords = GetRecordsPerPage();

            if (viewedRecords > 0)
            {
                string SQL;
                // Firmware 9000..9099 joins event_type; every other version joins event_type_1.
                string eventTypeTable = (CommPort.nfirmwareVer >= 9000 && CommPort.nfirmwareVer <= 9099) ? "event_type" : "event_type_1";

                // The query reads _dgvLogIdPageTail as it stands, so the paging ids must describe
                // the page on screen. No query runs while _tableName is empty.
                SQL = "SELECT log_id, event_time, event_type_text, event_attribute_text, running, firing_angle, raw_speed, filtered_speed, dwell_time, max_dwell_time, interpo_analog_input, " +
                    "alternative_anaolog_input, suply_voltage, peak_charging_current, peak_voltage, misfiring_count,written_time " +
                    "FROM " + _tableName + " LEFT OUTER JOIN " + eventTypeTable + " ON " + eventTypeTable + ".type_id=" + _tableName + ".event_type_id " +
                    " LEFT OUTER JOIN event_attribute ON event_attribute.attribute_id=" + _tableName + ".event_attribute_id " +
                    " WHERE log_id < " + _dgvLogIdPageTail.ToString() + " ORDER BY log_id DESC LIMIT " + viewedRecords.ToString();

                if (!String.IsNullOrEmpty(_tableName))
                {
                    UpdateDataGridView(SQL);
                }
            }
        }

        /// <summary>
        /// Loads the page of newer records. In ascending order above the page head, it finds the id
        /// viewedRecords+1 places along. Then it shows the viewedRecords rows just below that id,
        /// newest first.
        /// </summary>
        private void buttonPreviousPage_Click(object sender, EventArgs e)
        {
            string SQL;
            int viewedRecords = GetRecordsPerPage();

            if (viewedRecords <= 0)
            {
                return;
            }
            // Firmware 9000..9099 joins event_type; every other version joins event_type_1.
            string eventTypeTable = (CommPort.nfirmwareVer >= 9000 && CommPort.nfirmwareVer <= 9099) ? "event_type" : "event_type_1";

            // returned vlaue could be a string. Cannot use lastLogID, otherwise it will be the log id is lager than the integer value.
            string lastLogID;

            // Only the scalar lookup and SQL building run under the database lock.
            // UpdateDataGridView is called after the lock is released.
            lock (CommPort.LockLogdatabase)
            {
                // For example, with head 100, a page size of 10 and contiguous ids, OFFSET 10
                // returns 111. The follow-up query then shows ids 110 down to 101.
                SQL = "SELECT log_id FROM " + _tableName + " WHERE log_id > " + _dgvLogIdPageHead.ToString() + " ORDER BY log_id ASC LIMIT 1 OFFSET " + viewedRecords.ToString();
                lastLogID = CommPort.LogDatabase.ExecuteScalar(SQL);
                int tmpLastID;
                // ExecuteScalar returns a string. If fewer than viewedRecords+1 newer rows exist,
                // it is not a number and paging restarts at _dgvLogIdHead, the first page.
                if (int.TryParse(lastLogID, out tmpLastID))
                {
                    SQL = "SELECT log_id, event_time, event_type_text, event_attribute_text, running, firing_angle, raw_speed, filtered_speed, dwell_time, max_dwell_time, " +
                        "interpo_analog_input, alternative_anaolog_input, suply_voltage, peak_charging_current, peak_voltage, misfiring_count,written_time " +
                        "FROM " + _tableName + " LEFT OUTER JOIN " + eventTypeTable + " ON " + eventTypeTable + ".type_id=" + _tableName + ".event_type_id " +
                        " LEFT OUTER JOIN event_attribute ON event_attribute.attribute_id=" + _tableName + ".event_attribute_id " +
                        " WHERE log_id < " + tmpLastID.ToString() + " ORDER BY log_id DESC LIMIT " + viewedRecords.ToString();
                }
                else
                {
                    SQL = "SELECT log_id, event_time, event_type_text, event_attribute_text, running, firing_angle, raw_speed, filtered_speed, dwell_time, max_dwell_time, " +
                        "interpo_analog_input, alternative_anaolog_input, suply_voltage, peak_charging_current, peak_voltage, misfiring_count,written_time " +
                        "FROM " + _tableName + " LEFT OUTER JOIN " + eventTypeTable + " ON " + eventTypeTable + ".type_id=" + _tableName + ".event_type_id " +
                        " LEFT OUTER JOIN event_attribute ON event_attribute.attribute_id=" + _tableName + ".event_attribute_id " +
                        " WHERE log_id <= " + _dgvLogIdHead.ToString() + " ORDER BY log_id DESC LIMIT " + viewedRecords.ToString();
                }
            }

            if (!String.IsNullOrEmpty(_tableName))
            {
                UpdateDataGridView(SQL);
            }
        }

        private void comboBoxRecordsPerPage_Enter(object sender, EventArgs e)
        {
            // Records the text on entry so SelectionChangeCommitted can skip the reload when the
            // choice is unchanged.
            _inputTextStore = comboBoxRecordsPerPage.Text;
        }

        /// <summary>
        /// Reads the page size from the first space-separated word of the combo text, so "50
        /// records" gives 50. An empty or non-numeric first word gives 0, which callers treat as no
        /// paging.
        /// </summary>
        private int GetRecordsPerPage()
        {
            string viewedRecordString = comboBoxRecordsPerPage.Text;
            string[] splitresult = viewedRecordString.Split(' ');
            int viewedRecords;
            if ((!String.IsNullOrEmpty(splitresult[0])) && (Int32.TryParse(splitresult[0], out viewedRecords)))
            {
                return viewedRecords;
            }
            return 0;
        }

        /// <summary>
        /// Reloads the newest page, ids up to _dgvLogIdHead, with the new page size, then moves
        /// focus to the grid. An unchanged selection returns early without moving focus.
        /// </summary>
        private void comboBoxRecordsPerPage_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // indicate that nothing changed.
            if (comboBoxRecordsPerPage.Text.Equals(_inputTextStore))
            {
                return;
            }

            string SQL = "";
            int viewedRecords = GetRecordsPerPage();
            if (viewedRecords > 0)
            {
                // The two firmware conditions cover every version between them, so SQL is filled
                // whenever the page size is positive.
                if (CommPort.nfirmwareVer < 9000 || CommPort.nfirmwareVer > 9099)
                {
                    SQL = "SELECT log_id, event_time, event_type_text, event_attribute_text, running, firing_angle, raw_speed, filtered_speed, dwell_time, max_dwell_time, " +
                        "interpo_analog_input, alternative_anaolog_input, suply_voltage, peak_charging_current, peak_voltage, misfiring_count,written_time " +
                        "FROM " + _tableName + " LEFT OUTER JOIN event_type_1 ON event_type_1.type_id=" + _tableName + ".event_type_id " +
                        " LEFT OUTER JOIN event_attribute ON event_attribute.attribute_id=" + _tableName + ".event_attribute_id " +
                        " WHERE log_id <= " + _dgvLogIdHead.ToString() + " ORDER BY log_id DESC LIMIT " + viewedRecords.ToString();
                }
                else if (CommPort.nfirmwareVer >= 9000 && CommPort.nfirmwareVer <= 9099)
                {
                    SQL = "SELECT log_id, event_time, event_type_text, event_attribute_text, running, firing_angle, raw_speed, filtered_speed, dwell_time, max_dwell_time, " +
                        "interpo_analog_input, alternative_anaolog_input, suply_voltage, peak_charging_current, peak_voltage, misfiring_count,written_time " +
                        "FROM " + _tableName + " LEFT OUTER JOIN event_type ON event_type.type_id=" + _tableName + ".event_type_id " +
                        " LEFT OUTER JOIN event_attribute ON event_attribute.attribute_id=" + _tableName + ".event_attribute_id " +
                        " WHERE log_id <= " + _dgvLogIdHead.ToString() + " ORDER BY log_id DESC LIMIT " + viewedRecords.ToString();
                }

                if (!String.IsNullOrEmpty(_tableName))
                {
                    UpdateDataGridView(SQL);
                }
            }
            dataGridViewEventRecord.Focus();
        }

        /// <summary>
        /// Draws the grid lines of the cylinder parameter box. Horizontal lines go under the first
        /// seven current-value rows and under the dwell time header. Vertical dividers follow the
        /// label columns, and the third appears only for advanced users.
        /// </summary>
        private void groupBoxCylinderParas_Paint(object sender, PaintEventArgs e)
        {
            for (int i = 0; i < (7); i++)
            {
                // Seven lines cover the eight rows. Each line goes below a row and none goes below
                // the last one.
                int y0 = lblCoilCurrentValue[i].Location.Y + lblCoilCurrentValue[i].Size.Height;
                int vx = groupBoxCylinderParas.Width + groupBoxCylinderParas.Location.X;
                e.Graphics.DrawLine(Pens.DarkGray, new Point(7, y0 + 5), new Point(vx, y0 + 5));
                if (i == 0)
                {
                    y0 = labelActualDwellTime.Location.Y + labelActualDwellTime.Size.Height;
                    e.Graphics.DrawLine(Pens.DarkGray, new Point(7, y0 + 5), new Point(vx, y0 + 5));
                }
            }

            // Each divider sits 5 pixels to the right of its column's label. The values are stored
            // in fields so another paint handler can reuse them.
            CylinderParasDrawLineVx1 = labelChannel.Location.X + labelChannel.Width + 5;
            CylinderParasDrawLineYEnd = groupBoxCylinderParas.Location.Y + groupBoxCylinderParas.Height;
            CylinderParasDrawLineVx2 = lbCurrdeviation.Location.X + lbCurrdeviation.Width + 5;
            CylinderParasDrawLineVx3 = labelActualDwellTime.Location.X + labelActualDwellTime.Width + 5;
            e.Graphics.DrawLine(Pens.DarkGray, new Point(CylinderParasDrawLineVx1, 16), new Point(CylinderParasDrawLineVx1, CylinderParasDrawLineYEnd));
            e.Graphics.DrawLine(Pens.DarkGray, new Point(CylinderParasDrawLineVx2, 16), new Point(CylinderParasDrawLineVx2, CylinderParasDrawLineYEnd));

            if (CommPort.IsAdvancedUser)
            {
                e.Graphics.DrawLine(Pens.DarkGray, new Point(CylinderParasDrawLineVx3, 16), new Point(CylinderParasDrawLineVx3, CylinderParasDrawLineYEnd));
            }
        }

        /// <summary>
        /// Parses the device time back from the menu label, so the placeholder text marks it
        /// invalid. It refreshes an open dialog, then always opens a new one that replaces the
        /// field. OK writes the host time to the device.
        /// </summary>
        private void synchronizeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DateTime hostTimestamp = DateTime.Now;

            string timeString = this.lbMenuItemDateTimeValue.Text;
            DateTime devieTimestamp;
            bool devieTimestampValid = true;
            if (!DateTime.TryParse(timeString, out devieTimestamp))
            {
                devieTimestampValid = false;
            }
            DateTime[] timestamps = { devieTimestamp, hostTimestamp };

            if (_synchronizeTimeFormOpened)
            {
                formsynchronizeTime.UpdateDateTimes(timestamps, devieTimestampValid);
            }

            formsynchronizeTime = new FormSynchronizeTime();
            formsynchronizeTime.InitSettings(this);
            if (formsynchronizeTime.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                SynchronizeDeviceTime();
            }         
        }

        /// <summary>
        /// Always sends the host clock at the moment of the call, not a time taken from the dialog.
        /// The item is queued under LockerWritten, and this method only enqueues it without writing
        /// to the device itself.
        /// </summary>
        private void SynchronizeDeviceTime()
        {
            DateTime hostTimestamp = DateTime.Now;
            lock (UpdatedItems.LockerWritten)
            {
                // Payload: the byte count (12), then hour,
                // minute, second, day and month, each after a zero byte, then the year split high
                // byte first. For example, a year of 0x07E8 is sent as 0x07, 0xE8.
                byte[] dataArray = { 12, 0, (byte)hostTimestamp.Hour, 0, (byte)hostTimestamp.Minute, 0, (byte)hostTimestamp.Second, 0, (byte)hostTimestamp.Day, 0, (byte)hostTimestamp.Month, (byte)((hostTimestamp.Year & 0xff00) >> 8), (byte)(hostTimestamp.Year & 0xff) };
                WrittenItem writtenItem = new WrittenItem(16, 46000, (ushort)6, 69);
                writtenItem.DataArray = dataArray;
                UpdatedItems.WrittenItems.Enqueue(writtenItem);
            }
        }

        /// <summary>
        /// A click on a legend entry of the misfiring chart toggles the linked series and swaps its
        /// checkbox image. The series comes from the legend item's Tag, which must hold a Series,
        /// as GenerateSingaleChart sets it. Clicks elsewhere are ignored.
        /// </summary>
        private void ChartConfigureMisfiring_MouseDown(object sender, MouseEventArgs e)
        {
            var testResult = _chartConfigureMisfiring.HitTest(e.X, e.Y);
            if (testResult != null && testResult.Object != null)
            {
                if (testResult.Object is LegendItem)
                {
                    var legend = (LegendItem)testResult.Object;
                    var series = (Series)legend.Tag;
                    if (series != null)
                    {
                        if (series.Enabled)
                        {
                            series.Enabled = false;
                            legend.Cells[0].Image = applicationPath + "\\pngs\\chk_unchecked.png";
                        }
                        else
                        {
                            series.Enabled = true;
                            legend.Cells[0].Image= applicationPath + "\\pngs\\chk_checked.png";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any exception from the base paint is swallowed, and the form is invalidated so another
        /// paint is queued.
        /// </summary>
        private void MultiChart_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);
            }
            catch
            {
                Invalidate();
            }
        }

        private void SingleChart_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);
            }
            catch
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Uses reflection to call Control's non-public SetState and clear bit 0x400000 on the
        /// given control. Any exception other than a missing method propagates to the caller.
        /// </summary>
        [System.Security.Permissions.ReflectionPermission(System.Security.Permissions.SecurityAction.Demand, MemberAccess = true)]
        private void ResetExceptionState(Control control)
        {
            const int StateThreadMarshalPending = 0x400000;

            // Mono's Control has no SetState (and no such state bit), so there is nothing to
            // clear there.
            try
            {
            typeof(Control).InvokeMember(
                "SetState",
                BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod,
                 null, control, new object[] { StateThreadMarshalPending, false });
            }
            catch (MissingMethodException)
            {
            }
        }
        /// <summary>
        /// Same legend toggle as for the misfiring chart, applied to _activeChart, which must be
        /// built before the first click.
        /// </summary>
        private void ChartCoilSingle_MouseDown(object sender, MouseEventArgs e)
        {
            var testResult = _activeChart.HitTest(e.X, e.Y);
            if (testResult != null && testResult.Object != null)
            {
                if (testResult.Object is LegendItem)
                {
                    var legend = (LegendItem)testResult.Object;
                    var series = (Series)legend.Tag;
                    if (series != null)
                    {
                        if (series.Enabled)
                        {
                            series.Enabled = false;
                            legend.Cells[0].Image = applicationPath + "\\pngs\\chk_unchecked.png";
                        }
                        else
                        {
                            series.Enabled = true;
                            legend.Cells[0].Image = applicationPath + "\\pngs\\chk_checked.png";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds a chart from scratch with one area, one legend and one line series per
        /// cylinder, named "Coil 1" to "Coil n" so the data handlers can bind by name. vTitle
        /// labels the Y axis. cylinders must be at least 1 and no larger than
        /// _coilChartSeriesColor. Every series starts disabled, and then only coil 1 is enabled and
        /// checked.
        /// </summary>
        private void GenerateSingaleChart(Chart chart, int cylinders, string vTitle)
        {
            chart.ChartAreas.Clear();
            chart.Legends.Clear();
            chart.Series.Clear();

            ChartArea chartAreaDefault = new ChartArea
            {
                AxisX = { Title = "Time [ms]", TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0))), TitleForeColor = Color.Navy },
                AxisY = { Title = vTitle, TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0))), TitleForeColor = Color.Navy },
                Name = "ChartAreaCoilTest"
            };
            chart.ChartAreas.Add(chartAreaDefault);

            Legend legendDefault = new Legend
            {
                Name = "LegendDefault",
                BackColor = Color.WhiteSmoke,
                Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0))),
                IsTextAutoFit = false,
                LegendItemOrder = LegendItemOrder.SameAsSeriesOrder,
                Title = "Coil",
                TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0))),
                TitleForeColor = Color.DarkBlue,
            };

            for (int i = 0; i < cylinders; i++)
            {
                var customItem = new LegendItem();
                    // Each legend item gets three cells: a checkbox image, the series symbol and
                    // the coil label. The mouse handlers change cell 0 when toggling.
                    customItem.Cells.Add(new LegendCell()
                    {
                        CellType = LegendCellType.Image,
                        ImageSize = new Size(150, 150),
                        ImageTransparentColor = Color.Red,
                        Image = applicationPath + "\\pngs\\chk_unchecked.png"
                    });

                    customItem.Cells.Add(new LegendCell()
                    {
                        CellType = LegendCellType.SeriesSymbol
                    });

                    customItem.Cells.Add(new LegendCell()
                    {
                        Alignment = ContentAlignment.MiddleLeft,
                        Text = "Coil " + (i + 1).ToString()
                    });
                    customItem.BorderWidth = 2;
                    customItem.ImageStyle = LegendImageStyle.Line;
                    customItem.Color = _coilChartSeriesColor[i];
                    customItem.Name = "Coil " + (i + 1).ToString();
                    legendDefault.CustomItems.Add(customItem);

                // IsVisibleInLegend is false because the custom item already stands for the
                // series. Automatic entries would show each coil twice.
                var series = new Series()
                    {
                        ChartType = SeriesChartType.Line,
                        BorderWidth = 1,
                        Color = _coilChartSeriesColor[i],
                        ChartArea = chartAreaDefault.Name,
                        IsVisibleInLegend = false,
                        Legend = legendDefault.Name,
                        Name = "Coil " + (i + 1).ToString()
                    };
                    // With indexing off, points sit at their real time values rather than at their
                    // point positions.
                    series.IsXValueIndexed = false;
                    chart.Series.Add(series);
                    //Assign the series to the tag
                    legendDefault.CustomItems[i].Tag = chart.Series[series.Name];
                    //Disable the series initially
                    chart.Series[series.Name].Enabled = false;
            }
            chart.Legends.Add(legendDefault);
            //Set the first default status
            chart.Legends["LegendDefault"].CustomItems[0].Cells[0].Image = applicationPath + "\\pngs\\chk_checked.png";
            chart.Series["Coil 1"].Enabled = true;
            // The state bit is cleared before Invalidate queues a redraw of the rebuilt chart.
            ResetExceptionState(chart);
            chart.Invalidate();
        }
    }
}
