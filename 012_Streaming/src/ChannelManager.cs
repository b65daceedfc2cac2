/*
 * Holds the set of channels, each with a unique ChannelKey, and passes most operations on to every
 * channel in the order they were added. Key-based methods such as FocusOn and GrabLine switch the
 * matching channel on and every other channel off. Digital channels are also registered with a
 * shared DigitalCommonChannel when they are added. MoveBaseLine uses the IndividualGrab mode to
 * decide whether a drag moves one channel or every grabbable channel, and toggling that mode
 * raises IndividualGrabChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Streaming
{
    /// <summary>
    /// 各チャネルの管理クラス
    /// </summary>
    internal class ChannelManager
    {
        /// <summary>
        /// 波形表示処理を更新します。
        /// </summary>
        public event Action DataUpdated;

        /// <summary>
        /// どれを表示する時だけ操作できるかが切り替わった時のイベントです。
        /// </summary>
        public event Action IndividualGrabChanged;

        /// <summary>
        /// Channels in the order they were added; AddChannel keeps their ChannelKey values unique.
        /// </summary>
        List<BasicChannel> list = new List<BasicChannel>();
        /// <summary>
        /// Receives every DigitalChannel passed to AddChannel, in addition to the main list.
        /// </summary>
        DigitalCommonChannel digitalCommonChannel = new DigitalCommonChannel();
        /// <summary>
        /// True makes MoveBaseLine move only the named channel, and only while it is grabbed; false
        /// makes it move the whole grabbable group.
        /// </summary>
        bool individualGrab = true;
        private bool allowRaiseEvent = true;

        public ChannelManager()
        {
        }

        public void ChangeSignal(string channelKey, Signal signal)
        {
            list.FirstOrDefault(item => item.ChannelKey.Equals(channelKey))
                .ChangeSignal(signal);
        }

        /// <summary>
        /// Each channel gets exactly one call, FocusOn for the key match and FocusOff for the rest,
        /// so an unknown key turns focus off on every channel.
        /// </summary>
        internal void FocusOn(string channelKey)
        {
            foreach (var c in list)
            {
                if (c.ChannelKey.Equals(channelKey))
                {
                    c.FocusOn();
                }
                else
                {
                    c.FocusOff();
                }
            }
        }

        internal void HideAll()
        {
            foreach (var c in list)
            {
                c.Hide();
            }
        }

        internal void ShowAll()
        {
            foreach (var c in list)
            {
                c.Show();
            }
        }

        internal void GrabbableOnAll()
        {
            foreach (var c in list)
            {
                c.GrabbableOn();
            }
        }

        internal void GrabbableOffAll()
        {
            foreach (var c in list)
            {
                c.GrabbableOff();
            }
        }

        /// <summary>
        /// A duplicate ChannelKey throws ArgumentException before anything is stored, so neither
        /// list changes.
        /// </summary>
        public void AddChannel(BasicChannel channel)
        {
            if (list.Exists(item => item.ChannelKey.Equals(channel.ChannelKey)))
            {
                throw new ArgumentException();
            }
            list.Add(channel);
            if (channel is DigitalChannel)
            {
                digitalCommonChannel.Add((DigitalChannel)channel);
            }
        }

        internal void SnapShot()
        {
            foreach (var c in list)
            {
                c.SnapShot();
            }
        }

        internal void RaiseUpdateEvent()
        {
            if (DataUpdated != null)
            {
                DataUpdated();
            }
        }

        /// <summary>
        /// Starts true. The private setter raises IndividualGrabChanged only when the value
        /// actually flips, and ToggleIndividualGrab is the only writer.
        /// </summary>
        public bool IndividualGrab
        {
            get { return individualGrab; }
            private set
            {
                if (individualGrab != value)
                {
                    individualGrab = value;

                    if (IndividualGrabChanged != null)
                    {
                        IndividualGrabChanged();
                    }
                }
            }
        }

        /// <summary>
        /// True while any channel reports it is initializing; false for an empty manager, because
        /// Any has nothing to test.
        /// </summary>
        public bool IsInitializing { get { return list.Any(ch => ch.IsInitializing); } }

        public BasicChannel GetChannel(string key)
        {
            return list.FirstOrDefault(item => item.ChannelKey.Equals(key));
        }

        public string[] GetChannelAddressKeys(string channelKey)
        {
            // channelKey must name a registered channel, since First throws
            // InvalidOperationException when nothing matches.
            return list.First(c => c.ChannelKey.Equals(channelKey)).GetDataAddressKeys().ToArray();
        }

        /// <summary>
        /// Passes the whole batch to each channel in turn. DigitalChannel, for example, resolves
        /// its own address from each key through its ChannelKey.
        /// </summary>
        public void PickupWaveData(IEnumerable<StreamKeyItem> keyItems)
        {
            foreach (var c in list)
            {
                c.PickupWaveData(keyItems);
            }
        }

        internal void EnableChangeSignal()
        {
            foreach (var c in list)
            {
                c.EnableChangeSignal();
            }
        }

        internal void DisableChangeSignal()
        {
            foreach (var c in list)
            {
                c.DisableChangeSignal();
            }
        }

        public void PickupWaveData(StreamKeyItem keyItem)
        {
            foreach (var c in list)
            {
                c.PickupWaveData(keyItem);
            }
        }

        /// <summary>
        /// Returns the internal list itself rather than a copy, so the sequence reflects channels
        /// added later.
        /// </summary>
        public IEnumerable<BasicChannel> EnumerateChannels()
        {
            return list;
        }

        public DigitalCommonChannel GetDigitalCommonChannel()
        {
            return digitalCommonChannel;
        }

        public void ToggleIndividualGrab()
        {
            IndividualGrab = !individualGrab;
        }

        internal void DisableChangeTriggerLevel()
        {
            foreach (var c in list)
            {
                c.DisableChangeTriggerLevel();
            }
        }

        internal void DisableChangeEnabled()
        {
            foreach (var c in list)
            {
                c.DisableChangeEnabled();
            }
        }

        internal void EnableChangeEnabled()
        {
            foreach (var c in list)
            {
                c.EnableChangeEnabled();
            }
        }

        internal void EnableChangeTriggerEdge()
        {
            foreach (var c in list)
            {
                c.EnableChangeTriggerEdge();
            }
        }

        internal void DisableChangeTriggerEdge()
        {
            foreach (var c in list)
            {
                c.DisableChangeTriggerEdge();
            }
        }

        internal void EnableChangeTriggerLevel()
        {
            foreach (var c in list)
            {
                c.EnableChangeTriggerLevel();
            }
        }

        /// <summary>
        /// Same pattern as FocusOn: the matching channel is grabbed and every other channel
        /// released, so an unknown key releases them all.
        /// </summary>
        public void GrabLine(string channelKey)
        {
            foreach (var c in list)
            {
                if (c.ChannelKey.Equals(channelKey))
                {
                    c.Grab();
                }
                else
                {
                    c.GrabOff();
                }
            }
        }

        /// <summary>
        /// Example: with individualGrab false and channels A and B both grabbable,
        /// MoveBaseLine("A", d) offsets A and B by d. If A is not grabbable, nothing moves, even
        /// when B is grabbable. With individualGrab true, only A moves, and only if A.IsGrabbed.
        /// </summary>
        public void MoveBaseLine(string channelKey, WaveDistance moveAmount)
        {
            // First throws InvalidOperationException if no channel has this key.
            var c = list.First(item => item.ChannelKey.Equals(channelKey));

            if (individualGrab)
            {
                if (c.IsGrabbed)
                {
                    c.OffsetBaseLine(moveAmount);
                }
            }
            else
            {
                if (c.IsGrabbable)
                {
                    foreach (var ch in list.Where(item => item.IsGrabbable))
                    {
                        ch.OffsetBaseLine(moveAmount);
                    }
                }
            }
        }

        internal void ClearWaveData()
        {
            foreach (var c in list)
            {
                c.ClearWaveData();
            }
        }
    }
}
