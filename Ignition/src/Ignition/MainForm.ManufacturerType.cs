/*
 * Reacts to the operator's choice in the manufacturer-type combo box. It turns the pair
 * (comboBoxManufacturer.SelectedIndex, comboBoxManufacturerType.SelectedIndex) into a fixed batch
 * of WRITE_SINGLE_REG items and appends that batch, under UpdatedItems.LockerWritten, to the
 * shared UpdatedItems.WrittenItems queue. This file only fills that queue and never reads from it.
 * After queuing, the same handler enables or disables six setup controls depending on the
 * selection and CommPort.IsAdvancedUser, then drops keyboard focus. A second handler opens
 * FormAdjTDC as a modal dialog, hands it this form and _selectedCylinders before showing it, and
 * disposes it once the dialog closes.
 */
namespace Ignition {
    using System;
    using System.IO.Ports;
    using System.Management;
    using System.Timers;
    using System.Windows.Forms;
    /// <summary>
    /// Главная форма
    /// </summary>
    public partial class MainForm : Form {
        /// <summary>
        /// Holds the dialog created by the most recent click of btnAdjTDC. In this file it is
        /// assigned only in btnAdjTDC_Click, and after that handler returns it still refers to the
        /// dialog that was disposed there.
        /// </summary>
        private FormAdjTDC formAdjTDC;


        /// <summary>
        /// Вызывается при выборе типа производителя ICE.
        /// </summary>
        private void comboBoxManufacturerType_SelectionChangeCommitted(object sender, EventArgs e) {
            ComboBox comboBox = (ComboBox)sender;

            // The chain tests both indices together, so at most one branch runs per call. A pair
            // that is not listed, such as manufacturer 0 with type 1 or manufacturer 2 with type
            // 1, queues nothing, while the enabling step below still runs. In every branch the
            // last item targets 0xA03A with a value equal to 100 × manufacturer index + type index
            // + 1. For example, manufacturer 1, type 3 gives 0x0068 = 104, and manufacturer 4,
            // type 0 gives 0x0191 = 401.
            if (comboBoxManufacturer.SelectedIndex == 0 && comboBoxManufacturerType.SelectedIndex == 0) {
                // LockerWritten is held for the whole batch. Code that enqueues under the same
                // lock cannot slip its own items between these, and a consumer that dequeues under
                // that lock takes them in the order written here.
                lock (UpdatedItems.LockerWritten) {
                    // Manufacturer 0, type 0 sends only the two closing items that every branch
                    // ends with. None of the 0xA02D, 0xA02A or 0xAFC8-range items that the other
                    // branches write are queued for this choice.
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABF2, 0x0000, 0x0143));
                    // The value 0x0001 fits the 100 × manufacturer + type + 1 rule with both
                    // indices at zero.
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA03A, 0x0001, 0x0141));
                }
            } else if (comboBoxManufacturer.SelectedIndex == 1 && comboBoxManufacturerType.SelectedIndex == 0) {
                // Manufacturer 1, type 0 queues twenty items: the common five-item opening, one
                // item for 0xA410, six for 0xAFC8–0xAFCD, six for 0xB05E–0xB063 and the closing
                // pair.
                lock (UpdatedItems.LockerWritten) {
                    // Every branch except manufacturer 0 opens with the same five targets in the
                    // same order: 0xA02D, 0xA02E, 0xA02A, 0xA031, 0xABE0. Only their values change
                    // between branches. Each target in this method is always paired with the same
                    // third number, here 0x003C for 0xA02D, and 0x0141 for 0xA03A at the end.
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02D, 0x0001, 0x003C));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02E, 0x0002, 0x003D));
                    // In every branch that writes 0xA02A, its value equals how many consecutive
                    // targets from 0xAFC8 upward that branch then writes. Those targets receive
                    // each number from 1 to that count exactly once. Here 0x0006 goes with
                    // 0xAFC8–0xAFCD holding 1, 2, 3, 6, 5, 4.
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02A, 0x0006, 0x003B));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA031, 0x0002, 0x00CE));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABE0, 0x0001, 0x003E));
                    // 0xA410 with 0x0384 appears only in this branch, manufacturer 1 type 1 and
                    // manufacturer 2 type 0. These are the same three branches that write the
                    // 0xB05E–0xB063 block.
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA410, 0x0384, 0x003F));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFC8, 0x0001, 0x005F));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFC9, 0x0002, 0x0060));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCA, 0x0003, 0x0061));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCB, 0x0006, 0x0062));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCC, 0x0005, 0x0063));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCD, 0x0004, 0x0064));
                    // The six items from 0xB05E to 0xB063 again carry each of 1 to 6 once, here 6,
                    // 5, 4, 1, 2, 3. This block only ever appears alongside a six-entry 0xAFC8
                    // list.
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xB05E, 0x0006, 0x00ED));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xB05F, 0x0005, 0x00EE));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xB060, 0x0004, 0x00EF));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xB061, 0x0001, 0x00F0));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xB062, 0x0002, 0x00F1));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xB063, 0x0003, 0x00F2));
                    // Each branch ends with 0xABF2 and then 0xA03A, in that order. 0xABF2 gets
                    // 0x0000 everywhere except manufacturer 3, type 0, which sends 0x0001.
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABF2, 0x0000, 0x0143));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA03A, 0x0065, 0x0141));
                }
            } else if (comboBoxManufacturer.SelectedIndex == 1 && comboBoxManufacturerType.SelectedIndex == 1) {
                // Manufacturer 1, type 1 queues the same twenty targets as type 0 but swaps two
                // pairs of values. 0xAFC9 and 0xAFCC become 5 and 2 instead of 2 and 5, and 0xB05F
                // and 0xB062 change the same way.
                lock (UpdatedItems.LockerWritten) {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02D, 0x0001, 0x003C));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02E, 0x0002, 0x003D));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02A, 0x0006, 0x003B));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA031, 0x0002, 0x00CE));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABE0, 0x0001, 0x003E));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA410, 0x0384, 0x003F));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFC8, 0x0001, 0x005F));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFC9, 0x0005, 0x0060));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCA, 0x0003, 0x0061));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCB, 0x0006, 0x0062));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCC, 0x0002, 0x0063));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCD, 0x0004, 0x0064));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xB05E, 0x0006, 0x00ED));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xB05F, 0x0002, 0x00EE));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xB060, 0x0004, 0x00EF));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xB061, 0x0001, 0x00F0));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xB062, 0x0005, 0x00F1));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xB063, 0x0003, 0x00F2));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABF2, 0x0000, 0x0143));
                    // Apart from this closing value, 0x0066 (102) here against 0x00C9 (201) there,
                    // this batch matches the manufacturer 2, type 0 batch item for item.
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA03A, 0x0066, 0x0141));
                }
            } else if (comboBoxManufacturer.SelectedIndex == 1 && comboBoxManufacturerType.SelectedIndex == 2) {
                // Types 2 and 3 of manufacturer 1 are the only batches with an eight-entry list,
                // running from 0xAFC8 to 0xAFCF. To match, 0xA02A is set to 0x0008 and 0xA02E to
                // 0x0001. Neither of them writes 0xA410 or the 0xB05E block.
                lock (UpdatedItems.LockerWritten) {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02D, 0x0001, 0x003C));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02E, 0x0001, 0x003D));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02A, 0x0008, 0x003B));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA031, 0x0002, 0x00CE));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABE0, 0x0001, 0x003E));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFC8, 0x0001, 0x005F));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFC9, 0x0005, 0x0060));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCA, 0x0007, 0x0061));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCB, 0x0002, 0x0062));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCC, 0x0006, 0x0063));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCD, 0x0003, 0x0064));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCE, 0x0004, 0x0065));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCF, 0x0008, 0x0066));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABF2, 0x0000, 0x0143));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA03A, 0x0067, 0x0141));
                }
            } else if (comboBoxManufacturer.SelectedIndex == 1 && comboBoxManufacturerType.SelectedIndex == 3) {
                // Repeats the type 2 batch exactly, except that 0xA03A gets 0x0068 (104) instead
                // of 0x0067 (103).
                lock (UpdatedItems.LockerWritten) {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02D, 0x0001, 0x003C));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02E, 0x0001, 0x003D));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02A, 0x0008, 0x003B));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA031, 0x0002, 0x00CE));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABE0, 0x0001, 0x003E));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFC8, 0x0001, 0x005F));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFC9, 0x0005, 0x0060));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCA, 0x0007, 0x0061));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCB, 0x0002, 0x0062));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCC, 0x0006, 0x0063));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCD, 0x0003, 0x0064));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCE, 0x0004, 0x0065));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCF, 0x0008, 0x0066));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABF2, 0x0000, 0x0143));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA03A, 0x0068, 0x0141));
                }
            } else if (comboBoxManufacturer.SelectedIndex == 1 && comboBoxManufacturerType.SelectedIndex == 4) {
                // Types 4, 5 and 6 of manufacturer 1 send the same thirteen items, and
                // manufacturer 3 type 2 sends them too. The four batches differ only in the
                // closing 0xA03A value: 0x0069, 0x006A, 0x006B and 0x012F. Their six-entry list 1,
                // 5, 3, 6, 2, 4 is the same one used by manufacturer 1 type 1 and manufacturer 2
                // type 0.
                lock (UpdatedItems.LockerWritten) {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02D, 0x0001, 0x003C));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02E, 0x0001, 0x003D));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02A, 0x0006, 0x003B));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA031, 0x0002, 0x00CE));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABE0, 0x0001, 0x003E));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFC8, 0x0001, 0x005F));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFC9, 0x0005, 0x0060));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCA, 0x0003, 0x0061));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCB, 0x0006, 0x0062));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCC, 0x0002, 0x0063));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCD, 0x0004, 0x0064));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABF2, 0x0000, 0x0143));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA03A, 0x0069, 0x0141));
                }
            } else if (comboBoxManufacturer.SelectedIndex == 1 && comboBoxManufacturerType.SelectedIndex == 5) {
                // Same items as type 4. Only the closing 0x006A (105) sets this batch apart.
                lock (UpdatedItems.LockerWritten) {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02D, 0x0001, 0x003C));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02E, 0x0001, 0x003D));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02A, 0x0006, 0x003B));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA031, 0x0002, 0x00CE));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABE0, 0x0001, 0x003E));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFC8, 0x0001, 0x005F));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFC9, 0x0005, 0x0060));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCA, 0x0003, 0x0061));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCB, 0x0006, 0x0062));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCC, 0x0002, 0x0063));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCD, 0x0004, 0x0064));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABF2, 0x0000, 0x0143));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA03A, 0x006A, 0x0141));
                }
            } else if (comboBoxManufacturer.SelectedIndex == 1 && comboBoxManufacturerType.SelectedIndex == 6) {
                // Same items as types 4 and 5, with a closing value of 0x006B (106).
                lock (UpdatedItems.LockerWritten) {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02D, 0x0001, 0x003C));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02E, 0x0001, 0x003D));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02A, 0x0006, 0x003B));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA031, 0x0002, 0x00CE));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABE0, 0x0001, 0x003E));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFC8, 0x0001, 0x005F));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFC9, 0x0005, 0x0060));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCA, 0x0003, 0x0061));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCB, 0x0006, 0x0062));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCC, 0x0002, 0x0063));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCD, 0x0004, 0x0064));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABF2, 0x0000, 0x0143));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA03A, 0x006B, 0x0141));
                }
            } else if (comboBoxManufacturer.SelectedIndex == 1 && comboBoxManufacturerType.SelectedIndex == 7) {
                // Manufacturer 1, type 7 has the shortest list for that manufacturer. 0xA02A is
                // 0x0004, and only 0xAFC8–0xAFCB follow, holding 1, 3, 4, 2.
                lock (UpdatedItems.LockerWritten) {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02D, 0x0001, 0x003C));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02E, 0x0001, 0x003D));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02A, 0x0004, 0x003B));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA031, 0x0002, 0x00CE));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABE0, 0x0001, 0x003E));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFC8, 0x0001, 0x005F));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFC9, 0x0003, 0x0060));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCA, 0x0004, 0x0061));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCB, 0x0002, 0x0062));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABF2, 0x0000, 0x0143));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA03A, 0x006C, 0x0141));
                }
            } else if (comboBoxManufacturer.SelectedIndex == 2 && comboBoxManufacturerType.SelectedIndex == 0) {
                // Only type 0 of manufacturer 2 is handled. Its batch has the twenty-item shape of
                // manufacturer 1 types 0 and 1, with the values of type 1.
                lock (UpdatedItems.LockerWritten) {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02D, 0x0001, 0x003C));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02E, 0x0002, 0x003D));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02A, 0x0006, 0x003B));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA031, 0x0002, 0x00CE));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABE0, 0x0001, 0x003E));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA410, 0x0384, 0x003F));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFC8, 0x0001, 0x005F));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFC9, 0x0005, 0x0060));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCA, 0x0003, 0x0061));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCB, 0x0006, 0x0062));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCC, 0x0002, 0x0063));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCD, 0x0004, 0x0064));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xB05E, 0x0006, 0x00ED));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xB05F, 0x0002, 0x00EE));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xB060, 0x0004, 0x00EF));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xB061, 0x0001, 0x00F0));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xB062, 0x0005, 0x00F1));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xB063, 0x0003, 0x00F2));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABF2, 0x0000, 0x0143));
                    // 0x00C9 is 201, from 100 × 2 + 0 + 1.
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA03A, 0x00C9, 0x0141));
                }
            } else if (comboBoxManufacturer.SelectedIndex == 3 && comboBoxManufacturerType.SelectedIndex == 0) {
                // Manufacturer 3, type 0 has the only three-entry list: 0xA02A = 3, with
                // 0xAFC8–0xAFCA holding 1, 2, 3. It is also the one branch that writes 0xA41B.
                lock (UpdatedItems.LockerWritten) {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02D, 0x0001, 0x003C));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02E, 0x0001, 0x003D));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02A, 0x0003, 0x003B));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA031, 0x0002, 0x00CE));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABE0, 0x0001, 0x003E));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFC8, 0x0001, 0x005F));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFC9, 0x0002, 0x0060));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCA, 0x0003, 0x0061));
                    // 0xA41B is paired with third number 0x0142. It sits just before the closing
                    // pair, so it is queued ahead of both closing items.
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA41B, 0x0002, 0x0142));
                    // This is the only place 0xABF2 receives 0x0001 rather than 0x0000. The
                    // closing order, 0xABF2 before 0xA03A, stays the same as in the other
                    // branches.
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABF2, 0x0001, 0x0143));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA03A, 0x012D, 0x0141));
                }
            } else if (comboBoxManufacturer.SelectedIndex == 3 && comboBoxManufacturerType.SelectedIndex == 1) {
                // Type 1 drops the 0xA41B item and sends 0x0000 to 0xABF2. Its four-entry list
                // holds 1, 2, 4, 3, and 0xA02A is 0x0004 to match.
                lock (UpdatedItems.LockerWritten) {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02D, 0x0001, 0x003C));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02E, 0x0001, 0x003D));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02A, 0x0004, 0x003B));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA031, 0x0002, 0x00CE));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABE0, 0x0001, 0x003E));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFC8, 0x0001, 0x005F));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFC9, 0x0002, 0x0060));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCA, 0x0004, 0x0061));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCB, 0x0003, 0x0062));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABF2, 0x0000, 0x0143));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA03A, 0x012E, 0x0141));
                }
            } else if (comboBoxManufacturer.SelectedIndex == 3 && comboBoxManufacturerType.SelectedIndex == 2) {
                // Type 2 reuses the item set of manufacturer 1 type 4 unchanged and closes with
                // 0x012F, which is 300 + 2 + 1 = 303.
                lock (UpdatedItems.LockerWritten) {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02D, 0x0001, 0x003C));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02E, 0x0001, 0x003D));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02A, 0x0006, 0x003B));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA031, 0x0002, 0x00CE));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABE0, 0x0001, 0x003E));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFC8, 0x0001, 0x005F));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFC9, 0x0005, 0x0060));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCA, 0x0003, 0x0061));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCB, 0x0006, 0x0062));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCC, 0x0002, 0x0063));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCD, 0x0004, 0x0064));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABF2, 0x0000, 0x0143));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA03A, 0x012F, 0x0141));
                }
            } else if (comboBoxManufacturer.SelectedIndex == 4 && comboBoxManufacturerType.SelectedIndex == 0) {
                // Manufacturer 4, type 0 is the only branch that sends 0x0001 to 0xA031 instead of
                // 0x0002. Its four-entry list also starts at 3 rather than 1, holding 3, 4, 2, 1.
                lock (UpdatedItems.LockerWritten) {
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02D, 0x0001, 0x003C));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02E, 0x0001, 0x003D));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA02A, 0x0004, 0x003B));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA031, 0x0001, 0x00CE));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABE0, 0x0001, 0x003E));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFC8, 0x0003, 0x005F));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFC9, 0x0004, 0x0060));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCA, 0x0002, 0x0061));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xAFCB, 0x0001, 0x0062));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xABF2, 0x0000, 0x0143));
                    UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, 0xA03A, 0x0191, 0x0141));
                }
            }

            // Advanced User
            if (comboBoxManufacturer.SelectedIndex == 0 && comboBoxManufacturerType.SelectedIndex == 0 || CommPort.IsAdvancedUser) {
                
                // The test reads as (manufacturer 0 and type 0) or IsAdvancedUser, because &&
                // binds tighter than ||. An advanced user therefore gets these six controls
                // enabled for every selection, and anyone else only while the first manufacturer
                // and first type are selected. For example, manufacturer 1, type 2 with
                // IsAdvancedUser false goes to the else branch. The decision does not depend on
                // whether a batch was queued above.
                comboBoxWorkingMode.Enabled = true;
                comboBoxCylinders.Enabled = true;
                comboBoxResetTooth.Enabled = true;
                cbSensorType.Enabled = true;
                comboBoxPickups.Enabled = true;
                textBoxVAngle.Enabled = true;
            } else {
                // Only Enabled is changed here. The selections and text these controls currently
                // show are left untouched.
                comboBoxWorkingMode.Enabled = false;
                comboBoxCylinders.Enabled = false;
                comboBoxResetTooth.Enabled = false;
                cbSensorType.Enabled = false;
                comboBoxPickups.Enabled = false;
                textBoxVAngle.Enabled = false;
            }

            // Clearing ActiveControl takes focus off the combo box that raised the event. Further
            // arrow keys or wheel turns then do not go to it and cannot commit another selection
            // that would queue a second batch.
            this.ActiveControl = null;
        }

        /// <summary>
        /// Нажатие на кнопку регистрации TDC
        /// </summary>
        private void btnAdjTDC_Click(object sender, EventArgs e) {
            // A new dialog is created on every click, so no state carries over through this object
            // from an earlier opening.
            formAdjTDC = new FormAdjTDC();
            // InitSettings receives this form and the current _selectedCylinders before
            // ShowDialog. Whatever it uses is therefore taken from the state at the moment of the
            // click, before the modal loop starts.
            formAdjTDC.InitSettings(this, _selectedCylinders);
            // ShowDialog blocks here until the dialog closes, and the main form cannot take input
            // in the meantime.
            formAdjTDC.ShowDialog();
            // A form shown with ShowDialog is only hidden when it closes, not disposed, so it is
            // disposed explicitly here. This line is reached only when ShowDialog returns without
            // throwing.
            formAdjTDC.Dispose();
        }
    }
}
