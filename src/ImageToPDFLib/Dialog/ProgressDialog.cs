/*
 * Wraps the Windows shell progress dialog through COM interop. Each property setter stores its
 * value in a field and forwards it to the COM object only while one exists, so values may be set
 * before ShowDialog. ShowDialog creates the COM object, replays every stored value and then starts
 * it. CloseDialog stops and releases it, and a later ShowDialog builds a fresh object from the
 * same fields.
 */
using System;
using System.Runtime.InteropServices;

namespace ImageToPDFLib.Dialog
{
    /// <summary>
    /// The Windows shell's progress dialog (IProgressDialog). The texts and the progress are kept
    /// here, so that ShowDialog after CloseDialog shows the dialog again as it was.
    /// </summary>
    public class ProgressDialog
    {
        /// <summary>
        /// Flag values are combined with bitwise OR and passed to StartProgressDialog; Normal is
        /// zero, so it adds nothing to a combination.
        /// </summary>
        [Flags]
        public enum PROGDLG : uint
        {
            Normal = 0x00000000,
            Modal = 0x00000001,
            AutoTime = 0x00000002,
            NoTime = 0x00000004,
            NoMinimize = 0x00000008,
            NoProgressBar = 0x00000010
        }

        /// <summary>
        /// The window handle given to the shell as the dialog's owner on every start.
        /// </summary>
        private readonly IntPtr _parentHandle;
        /// <summary>
        /// The live COM object is null before the first ShowDialog and after CloseDialog, and every
        /// forwarding call checks for null.
        /// </summary>
        private IProgressDialog _dialog;
        private PROGDLG _flags;
        private string _title = string.Empty;
        private string _cancelMessage = string.Empty;
        private string _line1 = string.Empty;
        private string _line2 = string.Empty;
        private string _line3 = string.Empty;
        /// <summary>
        /// Progress starts at 0 of 100 until Maximum or Value is set.
        /// </summary>
        private uint _maximum = 100;
        private uint _value;

        public ProgressDialog(IntPtr parentHandle)
        {
            _parentHandle = parentHandle;
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; if (_dialog != null) _dialog.SetTitle(value); }
        }

        public string CancelMessage
        {
            get { return _cancelMessage; }
            set { _cancelMessage = value; if (_dialog != null) _dialog.SetCancelMsg(value, IntPtr.Zero); }
        }

        public string Line1
        {
            get { return _line1; }
            set { _line1 = value; SetLine(1, value); }
        }

        public string Line2
        {
            get { return _line2; }
            set { _line2 = value; SetLine(2, value); }
        }

        public string Line3
        {
            get { return _line3; }
            set { _line3 = value; SetLine(3, value); }
        }

        public uint Maximum
        {
            get { return _maximum; }
            set { _maximum = value; SetProgress(); }
        }

        public uint Value
        {
            get { return _value; }
            set { _value = value; SetProgress(); }
        }

        /// <summary>
        /// This is false whenever no dialog is shown, so a loop polling it before ShowDialog or
        /// after CloseDialog never sees a cancel.
        /// </summary>
        public bool HasUserCancelled
        {
            get { return _dialog != null && _dialog.HasUserCancelled(); }
        }

        /// <summary>
        /// The flags are rebuilt from scratch by OR-ing the arguments; with none given the dialog
        /// starts as Normal. Example: Modal and NoTime give 0x5.
        /// </summary>
        public void ShowDialog(params PROGDLG[] flags)
        {
            _flags = PROGDLG.Normal;
            foreach (PROGDLG flag in flags)
            {
                _flags |= flag;
            }
            ShowDialog();
        }

        /// <summary>
        /// Shows the dialog with the flags given last.
        /// </summary>
        public void ShowDialog()
        {
            // A second call while the dialog is open returns at once, so newly given flags take
            // effect only after CloseDialog.
            if (_dialog != null)
            {
                return;
            }
            _dialog = (IProgressDialog)new ProgressDialogComObject();
            // The stored texts and progress are replayed before starting, so values set while the
            // dialog was closed appear from the start.
            _dialog.SetTitle(_title);
            _dialog.SetCancelMsg(_cancelMessage, IntPtr.Zero);
            SetLine(1, _line1);
            SetLine(2, _line2);
            SetLine(3, _line3);
            SetProgress();
            _dialog.StartProgressDialog(_parentHandle, null, _flags, IntPtr.Zero);
        }

        public void CloseDialog()
        {
            if (_dialog == null)
            {
                return;
            }
            _dialog.StopProgressDialog();
            // Releases the COM reference at once, and clearing the field makes later setters stop
            // forwarding.
            Marshal.ReleaseComObject(_dialog);
            _dialog = null;
        }

        private void SetLine(uint lineNumber, string text)
        {
            if (_dialog != null)
            {
                // Lines are numbered 1 to 3; false asks the shell not to shorten the text as a
                // path.
                _dialog.SetLine(lineNumber, text, false, IntPtr.Zero);
            }
        }

        private void SetProgress()
        {
            if (_dialog != null)
            {
                _dialog.SetProgress(_value, _maximum);
            }
        }

        /// <summary>
        /// The COM class and interface are declared by GUID; creating the class with new and
        /// casting it to the interface lets the runtime query for it.
        /// </summary>
        [ComImport]
        [Guid("F8383852-FCD3-11d1-A6B9-006097DF5BD4")]
        private class ProgressDialogComObject
        {
        }

        [ComImport]
        [Guid("EBBC7C04-315E-11d2-B62F-006097DF5BD4")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IProgressDialog
        {
            /// <summary>
            /// Every member stays declared, in the native order, because calls are dispatched by
            /// vtable slot.
            /// </summary>
            void StartProgressDialog(IntPtr hwndParent, [MarshalAs(UnmanagedType.IUnknown)] object punkEnableModless, PROGDLG dwFlags, IntPtr pvResevered);

            void StopProgressDialog();

            void SetTitle([MarshalAs(UnmanagedType.LPWStr)] string pwzTitle);

            void SetAnimation(IntPtr hInstAnimation, ushort idAnimation);

            /// <summary>
            /// PreserveSig returns the method's result directly instead of turning HRESULTs into
            /// exceptions, so the BOOL comes back as a bool.
            /// </summary>
            [PreserveSig]
            [return: MarshalAs(UnmanagedType.Bool)]
            bool HasUserCancelled();

            void SetProgress(uint dwCompleted, uint dwTotal);

            void SetProgress64(ulong ullCompleted, ulong ullTotal);

            void SetLine(uint dwLineNum, [MarshalAs(UnmanagedType.LPWStr)] string pwzString, [MarshalAs(UnmanagedType.Bool)] bool fCompactPath, IntPtr pvResevered);

            void SetCancelMsg([MarshalAs(UnmanagedType.LPWStr)] string pwzCancelMsg, IntPtr pvResevered);

            void Timer(uint dwTimerAction, IntPtr pvResevered);
        }
    }
}
