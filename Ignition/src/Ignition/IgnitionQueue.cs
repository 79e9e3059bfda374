/*
 * Writes strings handed over through a shared queue to a timestamped CSV file from a consumer
 * loop. A producer must enqueue while holding the queue's SyncRoot lock and then set NewItemEvent.
 * ThreadRun then wakes, drains the whole queue, and writes each item followed by a comma, with a
 * lone semicolon ending the row. Setting ExitThreadEvent ends the loop and closes the file.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System;
using USBClassLibrary;
using System.Windows.Forms;
using System.IO;
using System.Collections.Concurrent;


namespace Ignition {
    public class SyncEvents
    {
        public SyncEvents()
        {
            // Auto-reset: several sets before the consumer wakes count as a single wake-up, and
            // the drain loop makes up for that.
            _newItemEvent = new AutoResetEvent(false);
            _exitThreadEvent = new ManualResetEvent(false);
            // WaitAny returns the index of the signaled handle, and ThreadRun treats index 1 as
            // the exit signal, so this order matters.
            _eventArray = new WaitHandle[2];
            _eventArray[0] = _newItemEvent;
            _eventArray[1] = _exitThreadEvent;
        }
 
        public EventWaitHandle ExitThreadEvent
        {
            get { return _exitThreadEvent; }
        }
 
        public EventWaitHandle NewItemEvent
        {
            get { return _newItemEvent; }
        }
 
        public WaitHandle[] EventArray
        {
            get { return _eventArray; }
        }
 
        private EventWaitHandle _newItemEvent;
        private EventWaitHandle _exitThreadEvent;
        private WaitHandle[] _eventArray;
    }

    public class Consumer
    {
        private Queue<string> _queue;
        private SyncEvents _syncEvents;
        private System.IO.StreamWriter _writer;
        private const char Delimiter = ',';


        public Consumer(Queue<string> q, SyncEvents e)
        {
            _queue = q;
            _syncEvents = e;

            // Create a folder to save the logged csv files.
            System.IO.Directory.CreateDirectory("c:\\IgnitionDataFolder");

            // Define the path and filename to save the file to.
            String fileName = "LoggedParameters-" + DateTime.Now.ToString("yyMMddHmmss") + ".csv";
            String filePath = System.IO.Path.Combine("c:\\IgnitionDataFolder", fileName);

            // The file stays open from construction until ThreadRun ends.
            _writer = new System.IO.StreamWriter(filePath);

        }

        public void ThreadRun()
        {
            int count = 0;
            // If both events are set, WaitAny reports the lower index, so pending items get one
            // more drain. Items queued after the exit signal is seen are never written.
            while (WaitHandle.WaitAny(_syncEvents.EventArray) != 1)
            {
                lock ((_queue as ICollection).SyncRoot)
                {
                    while (_queue.Count > 0)
                    {
                        {
                            String s = _queue.Dequeue();
                                    
                            if (s.Equals(";"))
                            {
                                // Each row ends with a trailing comma, because every field is
                                // followed by the delimiter.
                                _writer.WriteLine();              
                            }
                            else
                            {
                                _writer.Write(s);
                                _writer.Write(Delimiter);
                            }
                        }
                    }
                }
                count++;
            }

            // Close the logging stream.
            _writer.Dispose();
            
        }
    }
}
