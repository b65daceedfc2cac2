/*
 * Builds the streaming screen once and connects it to the measurement objects passed to the
 * constructor. CreateView calls InitView only while IsCurrentView is true, and InitView does
 * nothing while a view already exists. Otherwise it creates the controls, their view models, the
 * presenters (whose UpdateData handlers it subscribes to model, channel, trigger, load, record and
 * time-scale events) and the commands it files in viewCommandTable through BindEvent. Each
 * control's EventFired is routed to View_EventFired, which runs the commands stored under that
 * control key and event key. Start, Stop, PreStop and ErrorStop forward to the built view, so
 * CreateView must have built it first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace Streaming
{
    // There is a one to one correspondence between a ViewManager class and a View class.
    internal class StreamingViewManager : IViewManager, IDocumentSetter, ILastError, IMemoryRelease
    {
        /// <summary>
        /// Ten of the arguments are checked and a null one throws ArgumentNullException without a
        /// parameter name. viewManName, recMan, triggerManager and document are stored unchecked.
        /// recMan and recordManager are separate parameters of the same type kept in separate
        /// fields; the record-setting wiring in InitView uses recMan.
        /// </summary>
        public StreamingViewManager(
            string viewManName,
            ChannelManager channelManager,
            SignalManager signalManager,
            ScaleManager scaleManager,
            TimeManager timeManager,
            StreamingModel model,
            TimeScale timeScale,
            LoadManager lman,
            WaveLocationManager locMan,
            DynamicResourceTable dynamicResource,
            RecordManager recMan,
            TriggerManager triggerManager,
            RecordManager recordManager,
            IDocument document
            )
        {
            if (channelManager == null)
            {
                throw new ArgumentNullException();
            }
            if (signalManager == null)
            {
                throw new ArgumentNullException();
            }
            if (scaleManager == null)
            {
                throw new ArgumentNullException();
            }
            if (timeManager == null)
            {
                throw new ArgumentNullException();
            }
            if (model == null)
            {
                throw new ArgumentNullException();
            }
            if (timeScale == null)
            {
                throw new ArgumentNullException();
            }
            if (lman == null)
            {
                throw new ArgumentNullException();
            }
            if (locMan == null)
            {
                throw new ArgumentNullException();
            }
            if (dynamicResource == null)
            {
                throw new ArgumentNullException();
            }

            if (recordManager == null)
            {
                throw new ArgumentNullException();
            }
            // A null document is accepted here; InitView calls doc.GetProperty, so it would fail
            // there on the first build instead.
            this.doc = document;
            this.viewManName = viewManName;
            this.channelManager = channelManager;
            this.signalManager = signalManager;
            this.scaleManager = scaleManager;
            this.timeManager = timeManager;
            this.model = model;
            this.timeScale = timeScale;
            this.lman = lman;
            this.locMan = locMan;
            this.dynamicResource = dynamicResource;
            this.recMan = recMan;
            this.triggerManager = triggerManager;
            this.recordManager = recordManager;
        }

        /// <summary>
        /// Returns the name given to the constructor unchanged, which may be null.
        /// </summary>
        public string ViewManagerName
        {
            get
            {
                return viewManName;
            }
        }

        /// <summary>
        /// Always an empty string; this manager gives its view no separate name.
        /// </summary>
        public string ViewName
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// A constant index, returned as a string rather than a number.
        /// </summary>
        public string ImageIndex
        {
            get { return "0"; }
        }

        /// <summary>
        /// Set from outside; CreateView builds the view only while this is true.
        /// </summary>
        public bool IsCurrentView
        {
            get;
            set;
        }

        /// <summary>
        /// Becomes true the first time InitView starts a build and is never reset in this class,
        /// not even by DeleteView.
        /// </summary>
        public bool IsCreateView
        {
            get { return this.isCreateView; }
        }

        /// <summary>
        /// Only stored; nothing in this class reads it.
        /// </summary>
        public bool IsFloatingView
        {
            get;
            set;
        }

        /// <summary>
        /// InitView, PreStop and Start reset this to 0, and nothing in this class sets any other
        /// value, so it reads 0 unless it has never been assigned.
        /// </summary>
        public int LastError
        {
            get { return lastError; }
        }

        /// <summary>
        /// Does nothing: the view and its grid forms stay alive, and disposal happens only in
        /// DeleteView.
        /// </summary>
        public void CloseView()
        {
        }

        /// <summary>
        /// Returns null when IsCurrentView is false and nothing has been built yet. Once a view
        /// exists it is returned whatever IsCurrentView says. InitView's result is not checked.
        /// </summary>
        public UserControl CreateView()
        {
            if (IsCurrentView)
            {
                InitView();
            }
            return this.view;
        }

        /// <summary>
        /// Always returns true. All work sits under the view == null test, so a second call reuses
        /// the existing view and binds nothing new.
        /// </summary>
        private bool InitView()
        {
            lastError = 0;

            if (this.view == null)
            {
                // The flag is raised before any part is built. If a constructor below throws,
                // IsCreateView reads true while view is still null, because view is assigned only
                // after the picture and settings panels exist.
                isCreateView = true;

                Dictionary<string, string> resources = new Dictionary<string, string>(); //表示する文字をリソースから取り出して辞書に登録したもの。
                // These keys go both to the controls' constructors and to BindEvent.
                // View_EventFired finds commands only by the control key an event carries, so a
                // binding runs only when the two strings match exactly.
                String wavePicViewKey = "WavePictureView";
                String streamingKey = "MainView";
                String runStopKey = "RunStopView";
                String grabKey = "GrabSettingView";
                String visibleKey = "VisibleSettingView";

                // The key of the scale panel for the digital common channel, which is built after
                // the channel loop.
                String ch5_12Key = "ch5_12View";

                String triggerKey = "TriggerSettingView";

                String timeKey = "TimeScaleSettingView";

                // This key and the next two are prefixed with each channel's ChannelKey, so every
                // channel gets its own entry in viewCommandTable.
                String channelPointerKey = "ChannelPointerView";

                String triggerPointerKey = "TriggerPointerView";

                String waveLineKey = "WaveLineView";

                String recordSettingKey = "RecordSettingView";
                String triggerPositionKey = "TriggerPositionView";

                //波形画像領域の各部品の横幅
                int waveImageWidth = 45;

                doc.GetProperty("ProtocolManager");

                // Local aliases of the fields. The local model shadows the field of the same name
                // and refers to the same object.
                ChannelManager channelman = channelManager;
                TimeManager timeman = timeManager;
                SignalManager sigman = signalManager;
                StreamingModel model = this.model;


                // MainViewに表示する操作用のView類、Command類、Presenter類
                // ストリーミングの波形画像部分に表示する
                // 画像、グリッド線、チャンネルのポインタ、シグナル名、チャンネル基線

                ////波形画像部分

                WavePictureViewModel wavePictureViewModel = new WavePictureViewModel();
                // This grid model is also passed to every analog scale part created in the channel
                // loop.
                GridViewModel gridViewModel = new GridViewModel(10, 10);
                LoadTextViewModel loadTextViewModel = new LoadTextViewModel();
                // The load text is kept current by this subscription: the presenter writes into
                // loadTextViewModel, which loadText displays.
                Load load = lman.GetLoad("BasicLoad");

                WaveLoadPresenter loadPresenter = new WaveLoadPresenter(load, loadTextViewModel);

                load.LoadUpdates += loadPresenter.UpdateData;

                GrabSettingViewModel grabSettingViewModel = new GrabSettingViewModel();
                VisibleSettingViewModel visibleSettingViewModel = new VisibleSettingViewModel();

                // Both picture presenters share wavePictureViewModel. The plain presenter follows
                // channel data updates, while the real-time presenter is added below to trigger,
                // focus, offset, visibility, scale and other per-channel change events, so setting
                // changes also reach the picture model.
                WavePicturePresenter WavePicturePresenter = new WavePicturePresenter(wavePictureViewModel);
                WavePictureRealTimePresenter WavePictureRealTimePresenter = new WavePictureRealTimePresenter(wavePictureViewModel);
                // Subscribed before the channel loop, so on each DataUpdated this presenter runs
                // before the per-channel line presenters added in the loop, which then run in
                // channel enumeration order.
                channelman.DataUpdated += WavePicturePresenter.UpdateData;

                //波形描画部分の大部品
                UpdateControlPresenter WaveImageUpdatePresenter = new UpdateControlPresenter(wavePictureViewModel, model);
                // This is the first RunToggled handler; the run/stop and save-enabled presenters
                // added near the end run after it.
                model.RunToggled += WaveImageUpdatePresenter.UpdateData;

                //波形画像表示領域
                WavePictureView wavePicView = new WavePictureView(wavePicViewKey)
                {
                    Location = new Point(3, 3),
                    Size = new Size(760, 465)
                }; // Since Size is set after component is initiallized, WavePictureView constructor should not refer to this.Width or this.Height.
                // The view model is set before EventFired is hooked; any event raised in between
                // would find no handler here.
                wavePicView.SetViewModel(wavePictureViewModel);
                wavePicView.EventFired += View_EventFired;
                // The grid is laid out from the picture size set above. With Width 760,
                // endPosition is (660, 420), so the grid is 660 - 150 = 510 pixels wide and 400
                // high.
                Point startPosition = new System.Drawing.Point(150, 20);
                Point endPosition = new System.Drawing.Point(wavePicView.Width - 100, startPosition.Y + 400);
                WavePictureGridView wavePictureGridView = new WavePictureGridView(startPosition, endPosition.X - startPosition.X, 400);
                wavePictureGridView.SetViewModel(gridViewModel);
                // The wave view covers the whole picture area: Right is 3 + 760 = 763 and Bottom
                // is 3 + 465 = 468.
                WavePictureWaveView wavePictureWaveView = new WavePictureWaveView(wavePicView.Font, wavePictureGridView, 0, 0, wavePicView.Right, wavePicView.Bottom);
                wavePicView.AddPrts(wavePictureWaveView);
                // The load text sits 100 pixels left of the grid's right edge and 10 below it:
                // (560, 430) with the sizes above.
                int loadTextPositionX = endPosition.X - 100;
                int loadTextPositionY = endPosition.Y + 10;
                WavePictureLoadView loadText = new WavePictureLoadView(wavePicView.Font, Brushes.White, new Point(loadTextPositionX, loadTextPositionY));
                loadText.SetViewModel(loadTextViewModel);
                wavePicView.AddPrts(loadText);

                // グラブ設定ボタン
                GrabSettingView grabSettingView = new GrabSettingView(grabKey, dynamicResource);
                // Commands for this panel are filed under grabKey, and the panel raises events
                // under that key, which View_EventFired then resolves.
                grabSettingView.SetViewModel(grabSettingViewModel);
                grabSettingView.EventFired += View_EventFired;
                AllChannelGrabbableOnCommand allChannelGrabbableOnCommand = new AllChannelGrabbableOnCommand(channelman);
                AllChannelGrabbableOffCommand allChannelGrabbableOffCommand = new AllChannelGrabbableOffCommand(channelman);
                ToggleIndividualModeCommand toggleIndividualGrabModeCommand = new ToggleIndividualModeCommand(channelman);
                // The check box toggles individual grab mode; the presenter added below reflects
                // the channel manager's IndividualGrabChanged back into the panel.
                this.BindEvent(grabKey, "CheckBox0_Click", toggleIndividualGrabModeCommand);
                this.BindEvent(grabKey, "Button1_Click", allChannelGrabbableOnCommand);
                this.BindEvent(grabKey, "Button2_Click", allChannelGrabbableOffCommand);
                IndividualModePresenter individualModePresenter = new IndividualModePresenter(grabSettingViewModel, channelman);
                channelman.IndividualGrabChanged += individualModePresenter.UpdateData;

                // 表示設定ボタン
                VisibleSettingView visibleSettingView = new VisibleSettingView(visibleKey, dynamicResource);
                // This panel only issues show-all and hide-all commands here; its per-channel
                // check boxes are added and bound inside the loop.
                visibleSettingView.SetViewModel(visibleSettingViewModel);
                visibleSettingView.EventFired += View_EventFired;
                AllChannelShowCommand allChannelShowCommand = new AllChannelShowCommand(channelman);
                AllChannelHideCommand allChannelHideCommand = new AllChannelHideCommand(channelman);
                this.BindEvent(visibleKey, "button1_Click", allChannelShowCommand);
                this.BindEvent(visibleKey, "button2_Click", allChannelHideCommand);

                // ストリーミングの大部品 ここから

                //ここで生成するStreamingView, RunStopView, TriggerSettingViewは軽部品（コントロール）
                //ここで生成するStreamingViewには部品が追加される
                view = new StreamingView(streamingKey, dynamicResource);
                // The picture and both settings panels become children of the streaming view,
                // which CreateView returns and which Start, Stop and PreStop later act on.
                view.Controls.Add(wavePicView);
                view.Controls.Add(grabSettingView);
                view.Controls.Add(visibleSettingView);

                // Events from the streaming view arrive under streamingKey; StreamingView_Load,
                // button0_Click, PreStop and Stop are bound to it further down.
                view.EventFired += View_EventFired;
                // This view model is later fed by SaveEnabledPresenter and by the model's messages
                // through Messanger.
                StreamingViewModel streamingViewModel = new StreamingViewModel();
                this.view.SetViewModel(streamingViewModel);
                RunStopView runStopView = new RunStopView(runStopKey, dynamicResource);
                runStopView.EventFired += View_EventFired;
                view.Controls.Add(runStopView);
                RunStopViewModel runStopViewModel = new RunStopViewModel();
                runStopView.SetViewModel(runStopViewModel);

                // The record panel both shows and changes the save directory and the file name
                // header held by recMan.
                RecordSettingView recordSettingView = new RecordSettingView(recordSettingKey, dynamicResource);
                recordSettingView.EventFired += View_EventFired;
                view.Controls.Add(recordSettingView);
                RecordSettingViewModel recordSettingViewModel = new RecordSettingViewModel();
                recordSettingView.SetViewModel(recordSettingViewModel);

                // These presenters write recMan's values into the panel when its
                // UserDirectoryUpdated and FileNameHeaderUpdated events fire.
                SaveDirectoryPresenter saveDirPresenter = new SaveDirectoryPresenter(recordSettingViewModel, recMan);
                RecordNameHeaderPresenter saveHeaderPresenter = new RecordNameHeaderPresenter(recordSettingViewModel, recMan);

                SaveDirectoryStatePresenter saveDirStatePresenter = new SaveDirectoryStatePresenter(recordSettingViewModel, model);
                SaveNameHeaderStatePresenter saveHeaderStatePresenter = new SaveNameHeaderStatePresenter(recordSettingViewModel, model);

                recMan.UserDirectoryUpdated += saveDirPresenter.UpdateData;
                recMan.FileNameHeaderUpdated += saveHeaderPresenter.UpdateData;

                // The commands take the panel's view model and recMan, and are bound to the
                // panel's Directory_Selected and NameHeader_Changed events.
                ChangeSaveDirectoryCommand changeSaveDirectoryCommand = new ChangeSaveDirectoryCommand(recordSettingViewModel, recMan);
                ChangeSaveNameHeaderCommand changeSaveNameHeaderCommand = new ChangeSaveNameHeaderCommand(recordSettingViewModel, recMan);
                BindEvent(recordSettingKey, "Directory_Selected", changeSaveDirectoryCommand);
                BindEvent(recordSettingKey, "NameHeader_Changed", changeSaveNameHeaderCommand);

                TriggerSettingView triggerSettingView = new TriggerSettingView(triggerKey, dynamicResource);
                // The trigger panel is placed at Y 474, just below the picture, whose bottom edge
                // is at 468.
                triggerSettingView.Location = new Point(3, 474);
                TriggerSettingViewModel triggerSettingViewModel = new TriggerSettingViewModel();
                triggerSettingView.SetViewModel(triggerSettingViewModel);
                triggerSettingView.EventFired += View_EventFired;
                view.Controls.Add(triggerSettingView);

                // Each trigger presenter updates triggerSettingViewModel from one trigger-manager
                // event; the subscriptions follow. The list presenter reads channelManager, yet it
                // is subscribed to the trigger manager's TriggerListChanged.
                TriggerModeListPresenter tmlp = new TriggerModeListPresenter(triggerSettingViewModel, triggerManager);
                TriggerListPresenter tlp = new TriggerListPresenter(triggerSettingViewModel, channelManager);
                TriggerEdgeListPresenter telp = new TriggerEdgeListPresenter(triggerSettingViewModel, triggerManager);
                TriggerEdgePresenter tep = new TriggerEdgePresenter(triggerSettingViewModel, triggerManager);
                TriggerPositionPresenter tpp = new TriggerPositionPresenter(triggerSettingViewModel, triggerManager);
                TriggerEdgeSelectEnabledPresenter teselectep = new TriggerEdgeSelectEnabledPresenter(triggerSettingViewModel, triggerManager);
                TriggerSourceChangeEnablePresenter tsep = new TriggerSourceChangeEnablePresenter(triggerSettingViewModel, triggerManager);
                TriggerLevelChangeEnablePresenter tlep = new TriggerLevelChangeEnablePresenter(triggerSettingViewModel, triggerManager);

                triggerManager.TriggerListChanged += tlp.UpdateData;
                triggerManager.TriggerModeListChanged += tmlp.UpdateData;
                triggerManager.TriggerEdgeListChanged += telp.UpdateData;
                triggerManager.TriggerEdgeChanged += tep.UpdateData;
                triggerManager.TriggerEdgeChanged += WavePictureRealTimePresenter.UpdateData;
                triggerManager.TriggerPosition.TriggerPositionMoved += tpp.UpdateData;
                triggerManager.TriggerPosition.TriggerPositionMoved += WavePictureRealTimePresenter.UpdateData;
                triggerManager.TriggerEdgeSelectEnabledChanged += teselectep.UpdateData;
                triggerManager.TriggerSourceChangeEnabledChanged += tsep.UpdateData;
                triggerManager.TriggerLevelChangetEnabledChanged += tlep.UpdateData;

                // The trigger position strip is placed from the grid geometry: at the grid's
                // bottom (Y 420), starting at the grid's left (X 150), with the grid's width.
                WavePictureViewTriggerPositionParts triggerPositionParts_temp = new WavePictureViewTriggerPositionParts(triggerPositionKey, wavePicView.Font, endPosition.Y, startPosition.X, wavePictureGridView.Width, 12);
                triggerPositionParts_temp.EventFired += View_EventFired;
                WavePictureViewTriggerPositionViewModel wavePictureViewTriggerPositionViewModel = new WavePictureViewTriggerPositionViewModel();
                // The strip is handed to the wave view as its trigger pointer instead of being
                // added with AddPrts like the other picture parts.
                wavePictureWaveView.SetTriggerPointerVIew(triggerPositionParts_temp);
                triggerPositionParts_temp.SetViewModel(wavePictureViewTriggerPositionViewModel);
                // A second TriggerPositionPresenter instance, this one writing to the strip's own
                // view model rather than the settings panel's.
                TriggerPositionPresenter tppp_temp = new TriggerPositionPresenter(wavePictureViewTriggerPositionViewModel, triggerManager);
                triggerManager.TriggerPosition.TriggerPositionMoved += tppp_temp.UpdateData;
                triggerManager.TriggerPosition.TriggerPositionMoved += WavePictureRealTimePresenter.UpdateData;


                // The info area starts 4 pixels below the position strip and ends at the load
                // text's X. With the sizes above, loadTextPositionX is 560 and wavePicView.Bottom
                // - endPosition.Y is 468 - 420 = 48.
                WavePictureViewTriggerInfoParts triggerDataParts_temp = new WavePictureViewTriggerInfoParts(wavePicView.Font, endPosition.Y + (triggerPositionParts_temp.Height + 4), startPosition.X, loadTextPositionX, wavePicView.Bottom - endPosition.Y);
                // The info area shares triggerSettingViewModel with the trigger settings panel, so
                // both show the same trigger data.
                triggerDataParts_temp.SetViewModel(triggerSettingViewModel);
                wavePicView.AddPrts(triggerDataParts_temp);

                // Hovering the strip turns focus on and leaving turns it off; the presenter
                // reflects FocusToggled into the strip's view model.
                FocusPresenter focusPresenter = new FocusPresenter(this.triggerManager.TriggerPosition, wavePictureViewTriggerPositionViewModel);
                triggerManager.TriggerPosition.FocusToggled += focusPresenter.UpdateData;
                triggerManager.TriggerPosition.FocusToggled += WavePictureRealTimePresenter.UpdateData;
                FocusOnCommand focusOnCommand = new FocusOnCommand(triggerManager.TriggerPosition);
                FocusOffCommand focusOffCommand = new FocusOffCommand(triggerManager.TriggerPosition);
                OffsetTriggerPositionCommand offsetTriggerPositionCommand_temp = new OffsetTriggerPositionCommand(wavePictureViewTriggerPositionViewModel, this.triggerManager);
                BindEvent(triggerPositionKey, "MouseHover", focusOnCommand);
                BindEvent(triggerPositionKey, "MouseLeave", focusOffCommand);
                BindEvent(triggerPositionKey, "Drag", offsetTriggerPositionCommand_temp);

                // Four kinds of command end up under StreamingView_Load: this model initializer,
                // each channel's initializer from the loop, the trigger manager's and the time
                // scale's. They run in that order, because BindEvent appends and View_EventFired
                // walks the list in order.
                InitializeCommand StreamingViewload = new InitializeCommand(model);
                this.BindEvent(streamingKey, "StreamingView_Load", StreamingViewload);

                // The common digital channel is fetched once here; its scale panel and wiring come
                // after the channel loop.
                DigitalCommonChannel digitalCommomChannel = channelman.GetDigitalCommonChannel();
                DigitalChannelScaleSettingViewModel disViewModel = new DigitalChannelScaleSettingViewModel();
                // This shared grid form collects the setting view of every channel. It is the
                // first form in childViews, ahead of the per-channel forms, and button0_Click
                // opens it.
                GridForm gridform = new GridForm(view.ClientSize, dynamicResource, "streaming.channelsetting.name");
                childViews.Enqueue(gridform);

                #region 波形関係の部品
                // 波形関係の部品 ここから
                foreach (BasicChannel channel in channelman.EnumerateChannels())
                {
                    string channelKey = channel.ChannelKey;
                    string colorKey = channel.Colorkey;


                    // The colour is looked up once per channel and reused by the line, pointer,
                    // scale and signal-name parts, so all of them show the same colour.
                    Color colorValue = ColorManager2.GetInstance().GetProperty(colorKey);

                    // Both keys start with the channel key, so two channels never share commands
                    // bound under these names.
                    String channelSettingKey = channelKey + "ChannelSettingView";
                    String channelScaleKey = channelKey + "ChannelScaleView";

                    #region 波形ライン
                    // 波形ラインの処理
                    WaveLineView waveChannelView = new WaveLineView(channelKey + waveLineKey, wavePictureGridView.Left, wavePictureGridView.Top, wavePictureGridView.Bottom, wavePictureGridView.Right, wavePicView.Font, (channel is DigitalChannel));

                    // A drawn wave line raises events under channelKey + waveLineKey, which gets
                    // the hover, mouse-down, focus-point, leave and drag bindings further down.
                    waveChannelView.EventFired += View_EventFired;
                    wavePictureGridView.AddWaveLine(waveChannelView);

                    // The pointer is 90 pixels wide (twice waveImageWidth) and is aligned with the
                    // grid's top, left and bottom edges.
                    ChannelPointerView channelPointerView = new ChannelPointerView(channel.ChannelKey + channelPointerKey, wavePicView.Font, wavePictureGridView.Top, waveImageWidth * 2, wavePictureGridView.Left, wavePictureGridView.Bottom);
                    wavePictureWaveView.AddPointerView(channelPointerView);
                    channelPointerView.EventFired += View_EventFired;
                    #endregion //波形ライン

                    #region ////波形とチャンネルの関係の部品


                    // These locals are filled by only one branch: analog channels get the scale
                    // parts, scale view model and trigger pointer, and digital channels get the
                    // signal name view. The others stay null for that channel.
                    BasicUserControl basicDigitalAnalogChanelSettingView = null;
                    BasicUserControl backupDigitalAnalogChennelSettingView = null;
                    WavePictureViewScaleParts scalePartsView = null;
                    WavePicturViewScaleViewModel WavePicturViewScaleViewModel = null;
                    SignalNameView signalNameView = null;
                    TriggerPointerView triggerPointerView = null;
                    if (channel is AnalogChannel) // アナログ処理
                    {
                        // Two setting views are built for every channel under the same key. One
                        // goes into the shared grid form and the other into the channel's own
                        // form; both receive the same view model below, so either one runs the
                        // same bound commands.
                        basicDigitalAnalogChanelSettingView = new AnalogChannelSettingView(channelSettingKey, channel.ChannelNumber, dynamicResource);
                        backupDigitalAnalogChennelSettingView = new AnalogChannelSettingView(channelSettingKey, channel.ChannelNumber, dynamicResource);
                        WavePicturViewScaleViewModel = new WavePicturViewScaleViewModel();
                        // The scale part is waveImageWidth (45) wide and as tall as the grid,
                        // endPosition.Y - startPosition.Y = 400.
                        scalePartsView = new WavePictureViewScaleParts(channelScaleKey, gridViewModel, colorValue, wavePicView.Font, waveImageWidth, endPosition.Y - startPosition.Y);
                        scalePartsView.SetViewModel(WavePicturViewScaleViewModel);
                        wavePictureWaveView.AddScaleView(scalePartsView);
                        scalePartsView.EventFired += View_EventFired;
                        // This visibility presenter drives the scale part. It is subscribed here,
                        // before the common visibility handlers added at the end of the loop body.
                        ChannelVisiblePresenter channelDispPresenter = new ChannelVisiblePresenter(channel, WavePicturViewScaleViewModel);
                        channel.VisibleChanged += channelDispPresenter.UpdateData;


                        //アナログトリガ部品
                        triggerPointerView = new TriggerPointerView(channel.ChannelKey + triggerPointerKey, wavePicView.Font, wavePictureGridView.Top, waveImageWidth * 2, wavePictureGridView.Left, wavePictureGridView.Bottom);
                        wavePictureWaveView.AddPointerView(triggerPointerView);
                        triggerPointerView.EventFired += View_EventFired;
                    }
                    else
                    {
                        // Digital channels get no scale part and no trigger pointer; they show a
                        // signal name drawn on the grid instead.
                        basicDigitalAnalogChanelSettingView = new DigitalChannelSettingView(channelSettingKey, channel.ChannelNumber, dynamicResource);
                        backupDigitalAnalogChennelSettingView = new DigitalChannelSettingView(channelSettingKey, channel.ChannelNumber, dynamicResource);
                        signalNameView = new SignalNameView(colorValue, wavePicView.Font, wavePictureGridView.Top, wavePictureGridView.Left, wavePictureGridView.Width, wavePictureGridView.Height);
                        wavePictureGridView.AddSignalName(signalNameView);
                    }
                    // Every channel's primary setting view is added to the one shared grid form.
                    gridform.AddControl(basicDigitalAnalogChanelSettingView);
                    //チャンネルの対応したグリッドフォーム部品
                    basicDigitalAnalogChanelSettingView.EventFired += View_EventFired;
                    backupDigitalAnalogChennelSettingView.EventFired += View_EventFired;
                    // Each channel also gets its own form holding the backup setting view.
                    // Double-clicking that channel's pointer opens it, and Stop closes it if it is
                    // visible.
                    GridForm childform = new GridForm(view.ClientSize, dynamicResource, "streaming.channelsetting.name");
                    childViews.Enqueue(childform);
                    childform.Owner = view.ParentForm;
                    childform.AddControl(backupDigitalAnalogChennelSettingView);


                    //チャンネルとグラブの配置かんけい


                    ChannelGrabbableView channelGrabbableView = new ChannelGrabbableView(channel.ChannelKey + "GrabbableView", channel.ChannelNumber, dynamicResource);
                    grabSettingView.AddChannelControl(channelGrabbableView);
                    channelGrabbableView.EventFired += View_EventFired;
                    ChannelVisibleView channelVisibleView = new ChannelVisibleView(channel.ChannelKey + "VisibleView", channel.ChannelNumber, dynamicResource);
                    visibleSettingView.AddChannelControl(channelVisibleView);
                    channelVisibleView.EventFired += View_EventFired;

                    // Presenter,ViewModelの生成

                    // ストリーミングView用のコマンドで使用するPresenter、ViewModelの生成
                    WaveLineViewModel waveLineViewModel = new WaveLineViewModel(channelKey, colorValue);
                    // The wave line's view model is shared by the line view and by several
                    // presenters and commands below: scale, offset, base line, focus, invert and
                    // visibility.
                    waveChannelView.SetViewModel(waveLineViewModel);
                    ChannelPointerViewModel analogChannelPointerViewModel = new ChannelPointerViewModel(colorValue);
                    channelPointerView.SetViewModel(analogChannelPointerViewModel);


                    BasicChannelViewModel DigitalAnalogChanelViewModel = null;
                    TriggerPointerViewModel triggerPointerViewModel = null;
                    SignalNameViewModel signalNameViewModel = null;

                    if (channel is AnalogChannel)
                    {
                        // One AnalogChannelViewModel serves both setting views of the channel, so
                        // a change shown in one form also reaches the other.
                        DigitalAnalogChanelViewModel = new AnalogChannelViewModel(channelKey);
                        ((AnalogChannelSettingView)basicDigitalAnalogChanelSettingView).SetViewModel((AnalogChannelViewModel)DigitalAnalogChanelViewModel);
                        ((AnalogChannelSettingView)backupDigitalAnalogChennelSettingView).SetViewModel((AnalogChannelViewModel)DigitalAnalogChanelViewModel);
                        triggerPointerViewModel = new TriggerPointerViewModel(colorValue);
                        triggerPointerView.SetViewModel(triggerPointerViewModel);
                    }
                    else
                    {
                        // Digital channels use DigitalChannelViewModel the same way, together with
                        // a view model for the signal name drawn on the grid.
                        DigitalAnalogChanelViewModel = new DigitalChannelViewModel(channelKey);
                        ((DigitalChannelSettingView)basicDigitalAnalogChanelSettingView).SetViewModel((DigitalChannelViewModel)DigitalAnalogChanelViewModel);
                        ((DigitalChannelSettingView)backupDigitalAnalogChennelSettingView).SetViewModel((DigitalChannelViewModel)DigitalAnalogChanelViewModel);
                        signalNameViewModel = new SignalNameViewModel();
                        signalNameView.SetViewModel(signalNameViewModel);
                    }
                    ChannelGrabbableViewModel channelGrabbableViewModel = new ChannelGrabbableViewModel();
                    channelGrabbableView.SetViewModel(channelGrabbableViewModel);
                    ChannelVisibleViewModel channelVisibleViewModel = new ChannelVisibleViewModel();
                    channelVisibleView.SetViewModel(channelVisibleViewModel);

                    // コマンドクラスの生成

                    // グラフィック画像左の十字キー類
                    ChangeSignalCommand changeSignalCommand = new ChangeSignalCommand(DigitalAnalogChanelViewModel, channel);
                    // Bound to StreamingView_Load, so each channel is initialised when the
                    // streaming view loads, after the model initializer filed before the loop.
                    InitializeCommand loadView = new InitializeCommand(channel);
                    MoveNextDivisionCommand analogChannelValueMoveNextDivisionCommand = new MoveNextDivisionCommand(channel);
                    MovePreviousDivisionCommand analogChannelValueMovePreviousDivisionCommand = new MovePreviousDivisionCommand(channel);
                    MoveNextPositionCommand analogChannelValueMoveNextPositionCommand = new MoveNextPositionCommand(channel);
                    MovePreviousPositionCommand analogChannelValueMovePreviousPositionCommand = new MovePreviousPositionCommand(channel);
                    // The one grab command is bound to MouseDown on the pointer, on the wave line
                    // and, for analog channels, on the scale part.
                    GrabBaseLineCommand grabBaseLineCommand = new GrabBaseLineCommand(channel.ChannelKey, channelman);
                    // Three MoveBaseLineCommand objects exist per analog channel, one for each
                    // place a drag can start: the pointer here, the wave line next, and the scale
                    // part in the analog branch. Each is given its own view model.
                    MoveBaseLineCommand dragBaseLiuneCommand = new MoveBaseLineCommand(analogChannelPointerViewModel, channel.ChannelKey, channelman, locMan);

                    // 波形上の画像
                    WavePointFocusCommand wavePointFocusCommand = new WavePointFocusCommand(channel, waveLineViewModel);
                    MoveBaseLineCommand dragBaseLineCommand_temp = new MoveBaseLineCommand(waveLineViewModel, channel.ChannelKey, channelman, locMan);
                    // Focus-on goes through the channel manager with the channel key, while
                    // focus-off acts on the channel object directly.
                    ChannelFocusOnCommand channelFocusOnCommand = new ChannelFocusOnCommand(channelman, channelKey);
                    ChannelFocusOffCommand channelFocusOffCommand = new ChannelFocusOffCommand(channel);

                    // グリッドフォーム
                    ChannelGrabbableCommand setGrabbabelCommandAnalog = new ChannelGrabbableCommand(channel);
                    ChannelVisibleCommand setVisibleCommandAnalog = new ChannelVisibleCommand(channel);

                    ChannelInvertCommand channelInvertCommand = new ChannelInvertCommand(channel);



                    // Only analog setting views get a scale command bound to ComboBox2. The only
                    // other ChangeScaleCommand in this method targets the digital common channel's
                    // panel.
                    ChangeScaleCommand changeScaleCommand_temp = null;
                    if (channel is AnalogChannel)
                    {
                        GrabTriggerLevelCommand grabTriggerLevelCommand = new GrabTriggerLevelCommand(channel);
                        GrabOffTriggerLevelCommand grabOffTriggerLevelCommand = new GrabOffTriggerLevelCommand(channel);
                        MoveTriggerLevelCommand dragTriggerPointerCommand = new MoveTriggerLevelCommand(triggerPointerViewModel, channel, locMan);
                        TriggerFocusOnCommand triggerFocusOnCommand = new TriggerFocusOnCommand(channel.Trigger);
                        TriggerFocusOffCommand triggerFocusOffCommand = new TriggerFocusOffCommand(channel.Trigger);


                        changeScaleCommand_temp = new ChangeScaleCommand(DigitalAnalogChanelViewModel, channel);
                        this.BindEvent(channelSettingKey, "ComboBox2_SelectedValueChanged", changeScaleCommand_temp);

                        OffsetCommand offsetComanmd = new OffsetCommand((AnalogChannelViewModel)DigitalAnalogChanelViewModel, (AnalogChannel)channel);
                        // The offset command takes the channel and view model cast to their analog
                        // types, which is why it is built only in this branch.
                        this.BindEvent(channelSettingKey, "NumericUpDown1_ValueChanged", offsetComanmd);

                        MoveBaseLineCommand dragBaseLineCommand = new MoveBaseLineCommand(WavePicturViewScaleViewModel, channel.ChannelKey, channelman, locMan);

                        //ターゲットコントロールに関する配線
                        BindEvent(channelScaleKey, "Drag", dragBaseLineCommand);
                        BindEvent(channelScaleKey, "MouseHover", channelFocusOnCommand);
                        BindEvent(channelScaleKey, "MouseDown", grabBaseLineCommand);
                        BindEvent(channelScaleKey, "MouseLeave", channelFocusOffCommand);

                        // MouseLeave on the trigger pointer runs two commands in order: focus off,
                        // then grab off. Releasing the mouse also runs grab off, so the grab ends
                        // either way.
                        BindEvent(channel.ChannelKey + triggerPointerKey, "MouseHover", triggerFocusOnCommand);
                        BindEvent(channel.ChannelKey + triggerPointerKey, "MouseLeave", triggerFocusOffCommand);
                        BindEvent(channel.ChannelKey + triggerPointerKey, "MouseLeave", grabOffTriggerLevelCommand);
                        BindEvent(channel.ChannelKey + triggerPointerKey, "Drag", dragTriggerPointerCommand);
                        BindEvent(channel.ChannelKey + triggerPointerKey, "MouseDown", grabTriggerLevelCommand);
                        BindEvent(channel.ChannelKey + triggerPointerKey, "MouseUp", grabOffTriggerLevelCommand);
                    }

                    // This command opens the channel's own form and is bound to a double-click on
                    // the channel pointer. The shared form is opened from button0_Click instead.
                    ShowGridFormCommand showGridView = new ShowGridFormCommand(childform);

                    ////チャンネルに関するViewとHandlerMethodの配線
                    // チャンネル情報表示コントロール
                    BindEvent(channelSettingKey, "ComboBox1_SelectedValueChanged", changeSignalCommand);

                    // グラフィック画像左の十字キー類
                    BindEvent(channelSettingKey, "Button1_Click", analogChannelValueMoveNextDivisionCommand);
                    BindEvent(channelSettingKey, "Button2_Click", analogChannelValueMovePreviousDivisionCommand);
                    BindEvent(channelSettingKey, "Button3_Click", analogChannelValueMoveNextPositionCommand);
                    BindEvent(channelSettingKey, "Button4_Click", analogChannelValueMovePreviousPositionCommand);


                    //字サビの面反転
                    BindEvent(channelSettingKey, "CheckBox1_Click", channelInvertCommand);

                    // ストリーミングView
                    BindEvent(streamingKey, "StreamingView_Load", loadView);


                    //グリッドフォーム
                    BindEvent(channel.ChannelKey + "GrabbableView", "CheckBox1_Click", setGrabbabelCommandAnalog);
                    BindEvent(channel.ChannelKey + "VisibleView", "CheckBox1_Click", setVisibleCommandAnalog);

                    //ターゲットコントロールに関する配線
                    BindEvent(channel.ChannelKey + channelPointerKey, "MouseHover", channelFocusOnCommand);
                    BindEvent(channel.ChannelKey + channelPointerKey, "MouseLeave", channelFocusOffCommand);
                    BindEvent(channel.ChannelKey + channelPointerKey, "MouseDown", grabBaseLineCommand);
                    BindEvent(channel.ChannelKey + channelPointerKey, "Drag", dragBaseLiuneCommand);
                    BindEvent(channel.ChannelKey + channelPointerKey, "MouseDoubleClick", showGridView);


                    // The wave line gets nearly the same hover, mouse-down, leave and drag
                    // bindings as the pointer. In addition, FocusPointChanged updates the focused
                    // point through wavePointFocusCommand.
                    BindEvent(channel.ChannelKey + waveLineKey, "MouseHover", channelFocusOnCommand);
                    BindEvent(channel.ChannelKey + waveLineKey, "MouseDown", grabBaseLineCommand);
                    BindEvent(channel.ChannelKey + waveLineKey, "FocusPointChanged", wavePointFocusCommand);
                    BindEvent(channel.ChannelKey + waveLineKey, "MouseLeave", channelFocusOffCommand);
                    BindEvent(channel.ChannelKey + waveLineKey, "Drag", dragBaseLineCommand_temp);





                    ////波形の生成からViewModel

                    ChannelSignalListPresenter chSigListPresenter = new ChannelSignalListPresenter(channel, DigitalAnalogChanelViewModel);
                    ChannelSignalPresenter chSigPresenter = new ChannelSignalPresenter(channel, DigitalAnalogChanelViewModel);
                    ChannelScalePresenter ChannelScalePresenter = new ChannelScalePresenter(channel, DigitalAnalogChanelViewModel);
                    // A second ChannelScalePresenter for the same channel updates the wave line's
                    // view model, so a scale change reaches both the setting view and the drawn
                    // line.
                    ChannelScalePresenter waveScalePresenter = new ChannelScalePresenter(channel, waveLineViewModel);
                    ChannelScaleListPresenter ChannelScaleListPresenter = new ChannelScaleListPresenter(channel, DigitalAnalogChanelViewModel);
                    WaveBaseLinePresenter waveBaseLinePresenter = new WaveBaseLinePresenter(channel, waveLineViewModel);
                    SignalChangeEnablePresenter boolTextPresenter = new SignalChangeEnablePresenter(channel, DigitalAnalogChanelViewModel);
                    WaveLinePresenter wavelinePresenter = new WaveLinePresenter(channel, waveLineViewModel);

                    #endregion //波形とチャンネルの関係の部品

                    #region アナログチャンネルのハンドラメソッド登録
                    ////アナログ波形
                    ChannelSignalPresenter ForegChannelSigPresenter = null;
                    WaveBaseLinePresenter ForegroundWaveBaseLinePresenter = null;
                    ChannelScalePresenter ForegroundChannelScalePresenter = null;
                    ChannelScalePresenter triggerScalePresenter = null;
                    ChannelFocusPresenter foregroundChannelFocusPresenter = null;

                    ChannelInvertPresenter ForegChannelInvertPresenter = null;
                    ChannelInvertPresenter ForegChannelInvertPresenter_temp = null;

                    //ターゲットコントロールに関する配線
                    if (channel is AnalogChannel)
                    {

                        ////波形とチャンネルの関係の部品

                        ForegChannelSigPresenter = new ChannelSignalPresenter(channel, WavePicturViewScaleViewModel);
                        ForegroundWaveBaseLinePresenter = new WaveBaseLinePresenter(channel, WavePicturViewScaleViewModel);

                        ForegroundChannelScalePresenter = new ChannelScalePresenter(channel, WavePicturViewScaleViewModel);
                        triggerScalePresenter = new ChannelScalePresenter(channel, triggerPointerViewModel);

                        foregroundChannelFocusPresenter = new ChannelFocusPresenter(channel, WavePicturViewScaleViewModel);

                        ForegChannelInvertPresenter = new ChannelInvertPresenter(channel, WavePicturViewScaleViewModel);
                        ForegChannelInvertPresenter_temp = new ChannelInvertPresenter(channel, triggerPointerViewModel);

                        // Offset changes reach four view models (setting view, scale part, wave
                        // line and trigger pointer) and then the real-time picture presenter, in
                        // that order of subscription.
                        OffsetPresenter chOffOffsetPresenter = new OffsetPresenter((AnalogChannelViewModel)DigitalAnalogChanelViewModel, (AnalogChannel)channel);
                        ((AnalogChannel)channel).OffsetChanged += chOffOffsetPresenter.UpdateData;
                        OffsetPresenter scaleOffsetPresenter = new OffsetPresenter(WavePicturViewScaleViewModel, (AnalogChannel)channel);
                        OffsetPresenter waveOffsetPresenter = new OffsetPresenter(waveLineViewModel, (AnalogChannel)channel);
                        OffsetPresenter triggerOffsetPresenter = new OffsetPresenter(triggerPointerViewModel, (AnalogChannel)channel);
                        ((AnalogChannel)channel).OffsetChanged += scaleOffsetPresenter.UpdateData;
                        ((AnalogChannel)channel).OffsetChanged += waveOffsetPresenter.UpdateData;
                        ((AnalogChannel)channel).OffsetChanged += triggerOffsetPresenter.UpdateData;
                        ((AnalogChannel)channel).OffsetChanged += WavePictureRealTimePresenter.UpdateData;
                    }
                    // For a digital channel triggerPointerViewModel is null, yet it is passed to
                    // several presenters here. Each presenter built on it is subscribed only
                    // inside the analog branch below, so those presenters never get events for
                    // digital channels.
                    ChannelVisiblePresenter triggerdisp_pointerdisp = new ChannelVisiblePresenter(channel, triggerPointerViewModel);
                    TriggerPointerLocationPresenter triggerPointerLocationPresenter = new TriggerPointerLocationPresenter(channel, triggerPointerViewModel);
                    ChannelBaseLinePresenter ForeggroundWaveBaseLinePresenter = new ChannelBaseLinePresenter(channel, analogChannelPointerViewModel);
                    TriggerPointerLocationPresenter triggerPointerLocationPresenter2 = new TriggerPointerLocationPresenter(channel, triggerPointerViewModel);
                    TriggerPresenter triggerPresenter = new TriggerPresenter(channel, analogChannelPointerViewModel);
                    TriggerPresenter triggerPresenter2 = new TriggerPresenter(channel, triggerPointerViewModel);
                    // The pointer label presenter writes to both the picture view model and the
                    // channel pointer's view model; it is subscribed to PointerLabelChanged.
                    ChannelPointerLabelPresenter channelPointerLabelPresenter = new ChannelPointerLabelPresenter(channel, wavePictureViewModel, analogChannelPointerViewModel);
                    ChannelGrabbablePresenter SetGrabbablePresenterAnalog = new ChannelGrabbablePresenter(channel, channelGrabbableViewModel);
                    ChannelFocusPresenter designateFocusingPresenter = new ChannelFocusPresenter(channel, analogChannelPointerViewModel);
                    WaveFocusValuePresenter waveFocusValuePresenter = new WaveFocusValuePresenter(channel, waveLineViewModel);
                    ChannelFocusPresenter foregroundChannelFocusPresenter_noneargument = new ChannelFocusPresenter(channel, waveLineViewModel);
                    FocusPresenter triggerPrimitiveFocusPresenter = new FocusPresenter(channel.Trigger, triggerPointerViewModel);

                    ChannelVisiblePresenter channelVisiblePresenter = new ChannelVisiblePresenter(channel, channelVisibleViewModel);
                    WaveLineVisiblePresenter waveLineVisiblePresenter = new WaveLineVisiblePresenter(channel, waveLineViewModel);
                    WavePointerVisiblePresenter channelPointerVisiblePresenter = new WavePointerVisiblePresenter(channel, analogChannelPointerViewModel);

                    ChannelInvertPresenter waveInvertPresenter = new ChannelInvertPresenter(channel, waveLineViewModel);
                    ChannelInvertPresenter channelInvertPresenter = new ChannelInvertPresenter(channel, analogChannelPointerViewModel);

                    ChannelBaseLinePresenter triggerBaseLinePresenter = new ChannelBaseLinePresenter(channel, triggerPointerViewModel);
                    // Analog-only subscriptions: the scale part, the trigger pointer and the
                    // trigger's own focus follow the channel. Trigger level and trigger focus
                    // changes also notify the real-time picture presenter.
                    if (channel is AnalogChannel)
                    {
                        channel.VisibleChanged += triggerdisp_pointerdisp.UpdateData;
                        channel.SignalChanged += ForegChannelSigPresenter.UpdateData;
                        channel.BaseLineChanged += ForegroundWaveBaseLinePresenter.UpdateData;
                        channel.BaseLineChanged += triggerBaseLinePresenter.UpdateData;

                        channel.ScaleChanged += ForegroundChannelScalePresenter.UpdateData;
                        channel.ScaleChanged += triggerScalePresenter.UpdateData;
                        channel.FocusToggled += foregroundChannelFocusPresenter.UpdateData;

                        channel.InvertToggled += ForegChannelInvertPresenter.UpdateData;
                        channel.InvertToggled += ForegChannelInvertPresenter_temp.UpdateData;
                        channel.TriggerEnabledChanged += triggerPresenter2.UpdateData;
                        channel.TriggerLevelChanged += triggerPointerLocationPresenter.UpdateData;
                        // The trigger pointer's location is recomputed on trigger level changes,
                        // on scale changes here, and on base line changes through the second
                        // presenter below.
                        channel.ScaleChanged += triggerPointerLocationPresenter.UpdateData;

                        // どこでも
                        channel.TriggerLevelChanged += WavePictureRealTimePresenter.UpdateData;
                        channel.BaseLineChanged += triggerPointerLocationPresenter2.UpdateData;

                        channel.Trigger.FocusToggled += triggerPrimitiveFocusPresenter.UpdateData;
                        channel.Trigger.FocusToggled += WavePictureRealTimePresenter.UpdateData;
                    }
                    else
                    {
                        // For digital channels the signal name follows base line, visibility, name
                        // visibility and signal changes, each also notifying the real-time
                        // presenter.
                        ChannelBaseLinePresenter signalNamePresenter = new ChannelBaseLinePresenter(channel, signalNameViewModel);
                        channel.BaseLineChanged += signalNamePresenter.UpdateData;
                        channel.BaseLineChanged += WavePictureRealTimePresenter.UpdateData;
                        ChannelVisiblePresenter DispSignalNamePresenter = new ChannelVisiblePresenter(channel, signalNameViewModel);
                        channel.VisibleChanged += DispSignalNamePresenter.UpdateData;
                        channel.VisibleChanged += WavePictureRealTimePresenter.UpdateData;

                        SignalNameVisiblePresenter SignalNameVisiblePresenter = new SignalNameVisiblePresenter((DigitalChannel)channel, signalNameViewModel);
                        ((DigitalChannel)channel).SignalNameVisibilityToggled += SignalNameVisiblePresenter.UpdateData;
                        ((DigitalChannel)channel).SignalNameVisibilityToggled += WavePictureRealTimePresenter.UpdateData;

                        ChannelSignalPresenter chSignalPresenter = new ChannelSignalPresenter(channel, signalNameViewModel);
                        channel.SignalChanged += chSignalPresenter.UpdateData;

                        channel.SignalChanged += WavePictureRealTimePresenter.UpdateData;
                    }
                    // Common subscriptions for all channels. Within one event, handlers run in the
                    // order they are added, including the kind-specific ones added above.
                    channel.TriggerEnabledChanged += triggerPresenter.UpdateData;
                    channel.TriggerEnabledChanged += WavePictureRealTimePresenter.UpdateData;

                    channel.SignalListChanged += chSigListPresenter.UpdateData;
                    channel.SignalChanged += chSigPresenter.UpdateData;
                    channel.ScaleChanged += ChannelScalePresenter.UpdateData;
                    channel.ScaleChanged += waveScalePresenter.UpdateData;
                    channel.ScaleChanged += WavePictureRealTimePresenter.UpdateData;
                    channel.ScaleListChanged += ChannelScaleListPresenter.UpdateData;
                    // One line presenter per channel is added to the shared channel manager event,
                    // so a single DataUpdated refreshes every channel's line.
                    channelman.DataUpdated += wavelinePresenter.UpdateData;

                    channel.BaseLineChanged += waveBaseLinePresenter.UpdateData;
                    channel.BaseLineChanged += WavePictureRealTimePresenter.UpdateData;
                    channel.BaseLineChanged += ForeggroundWaveBaseLinePresenter.UpdateData;

                    channel.PointerLabelChanged += channelPointerLabelPresenter.UpdateData;

                    channel.GrabbableChanged += SetGrabbablePresenterAnalog.UpdateData;

                    // Visibility changes reach the check box, the wave line and the pointer, then
                    // the real-time picture presenter. Analog channels also update the scale part
                    // and trigger pointer through handlers added earlier.
                    channel.VisibleChanged += channelVisiblePresenter.UpdateData;
                    channel.VisibleChanged += waveLineVisiblePresenter.UpdateData;
                    channel.VisibleChanged += channelPointerVisiblePresenter.UpdateData;
                    channel.VisibleChanged += WavePictureRealTimePresenter.UpdateData;

                    channel.InvertToggled += waveInvertPresenter.UpdateData;
                    channel.InvertToggled += channelInvertPresenter.UpdateData;
                    channel.InvertToggled += WavePictureRealTimePresenter.UpdateData;

                    channel.FocusToggled += designateFocusingPresenter.UpdateData;
                    channel.FocusToggled += foregroundChannelFocusPresenter_noneargument.UpdateData;
                    channel.FocusToggled += WavePictureRealTimePresenter.UpdateData;

                    channel.FocusedValueChanged += waveFocusValuePresenter.UpdateData;
                    channel.FocusedValueChanged += WavePictureRealTimePresenter.UpdateData;

                    channel.FocusedIndexChanged += WavePictureRealTimePresenter.UpdateData;

                    // Enables or disables signal changes in the setting view model when
                    // SignalChangeEnabledChanged fires.
                    channel.SignalChangeEnabledChanged += boolTextPresenter.UpdateData;
                    #endregion //アナログチャンネルのハンドラメソッド登録
                }

                // 波形関係の部品 ここまで
                #endregion

                #region グリッドフォーム部品

                DigitalChannelScaleSettingView scaleview = new DigitalChannelScaleSettingView(ch5_12Key, dynamicResource);
                // The common digital scale panel sits at X 771, right of the picture, whose right
                // edge is at 763, and level with the trigger panel.
                scaleview.Location = new Point(771, 474);
                view.Controls.Add(scaleview);
                scaleview.SetViewModel(disViewModel);
                scaleview.EventFired += View_EventFired;

                // The scale and scale-list presenters for the common channel write into
                // disViewModel, which was created before the loop.
                ChannelScalePresenter channelDispScalePresenter_ch5_12 = new ChannelScalePresenter(digitalCommomChannel, disViewModel);
                digitalCommomChannel.ScaleChanged += channelDispScalePresenter_ch5_12.UpdateData;
                ChannelScaleListPresenter channelDispScaleListPresenter_ch5_12 = new ChannelScaleListPresenter(digitalCommomChannel, disViewModel);
                digitalCommomChannel.ScaleListChanged += channelDispScaleListPresenter_ch5_12.UpdateData;

                SignalNameVisiblePresenter DispSignalNameviredePresenter = new SignalNameVisiblePresenter(digitalCommomChannel, disViewModel);
                digitalCommomChannel.SignalNameVisibilityToggled += DispSignalNameviredePresenter.UpdateData;

                // The scale combo box and the name check box act on the common digital channel,
                // not on any single channel from the loop.
                ChangeScaleCommand changeScaleCommand = new ChangeScaleCommand(disViewModel, digitalCommomChannel);
                ToggleSignalNameVisibilityCommand toggleSignalNameVisibleCommand = new ToggleSignalNameVisibilityCommand(digitalCommomChannel);
                this.BindEvent(ch5_12Key, "ComboBox1_SelectedValueChanged", changeScaleCommand);
                this.BindEvent(ch5_12Key, "CheckBox1_Click", toggleSignalNameVisibleCommand);


                // The start and stop buttons change the model's running state. The presenters
                // below reflect RunToggled in the run/stop panel and the save-enabled state.
                StartStreamingCommand startCommand = new StartStreamingCommand(model);
                StopStreamingCommand stopCommand = new StopStreamingCommand(model);
                this.BindEvent(runStopKey, "StartButton_Click", startCommand);
                this.BindEvent(runStopKey, "StopButton_Click", stopCommand);

                // The Owner of the shared form is assigned only after the loop, unlike the
                // per-channel forms, whose Owner is set as each is created.
                gridform.Owner = view.ParentForm;
                ShowGridFormCommand showGridFormView = new ShowGridFormCommand(gridform);


                //以下の３つのイベントは、ストリーミングViewのボタンとの配線
                this.BindEvent(streamingKey, "button0_Click", showGridFormView);

                // PreStop and Stop events from the streaming view run these commands. The prestop
                // command gets this manager's StreamingViewState instance and the resource table.
                PrestopCommand pscom = new PrestopCommand(model, state, dynamicResource);
                MonitorStopCommand mscom = new MonitorStopCommand(model);
                this.BindEvent(streamingKey, "PreStop", pscom);
                this.BindEvent(streamingKey, "Stop", mscom);

                RunningStatePresenter runningStatePresenter = new RunningStatePresenter(runStopViewModel, model);
                SaveEnabledPresenter saveEnabledPresenter = new SaveEnabledPresenter(streamingViewModel, model);
                model.RunToggled += runningStatePresenter.UpdateData;
                model.RunToggled += saveEnabledPresenter.UpdateData;

                // Model messages are passed to the streaming view model through MessageOccured.
                Messanger streamingViewMessenger = new Messanger(streamingViewModel);
                model.MessageOccured += streamingViewMessenger.Notify;

                #endregion //グリッドフォーム部品

                // One edge command serves all three radio buttons, with the same
                // triggerSettingViewModel and trigger manager.
                ChanngeTriggerEdgeCommand chanTriggerEdge1Command = new ChanngeTriggerEdgeCommand(triggerSettingViewModel, triggerManager);
                ChangeTriggerChannelCommand triggerManagerSetTriggerChannelViewFromTriggerSettingViewModelCommand = new ChangeTriggerChannelCommand(triggerSettingViewModel, triggerManager);
                ChangeTriggerModeCommand triggerManagerSetTriggerModeViewFromTriggerSettingViewModelCommand = new ChangeTriggerModeCommand(triggerSettingViewModel, triggerManager);
                // Appended to StreamingView_Load after the model and channel initializers, so the
                // trigger manager initialises after all channels.
                InitializeCommand TriggerInitialize = new InitializeCommand(this.triggerManager);
                // StreamingViewが初期化されたタイミングで呼ばれる

                MoveNextTriggerLevelDivisionCommand moveNextTriggerLevelDivisionCommand = new MoveNextTriggerLevelDivisionCommand(triggerSettingViewModel, channelManager);
                MovePreviousTriggerLevelDivisionCommand movePreviousTriggerLevelDivisionCommand = new MovePreviousTriggerLevelDivisionCommand(triggerSettingViewModel, channelManager);
                MoveNextTriggerLevelStepCommand moveNextTriggerLevelStepCommand = new MoveNextTriggerLevelStepCommand(triggerSettingViewModel, channelManager);
                MovePreviousTriggerLevelStepCommand movePreviousTriggerLevelStepCommand = new MovePreviousTriggerLevelStepCommand(triggerSettingViewModel, channelManager);
                MoveNextTriggerPositionDivisionCommand moveNextTriggerPositionDivisionCommand = new MoveNextTriggerPositionDivisionCommand(triggerSettingViewModel, this.triggerManager);
                MovePreviousTriggerPositionDivisionCommand movePreviousTriggerPositionDivisionCommand = new MovePreviousTriggerPositionDivisionCommand(triggerSettingViewModel, this.triggerManager);
                OffsetTriggerPositionCommand offsetTriggerPositionCommand = new OffsetTriggerPositionCommand(triggerSettingViewModel, this.triggerManager);

                BindEvent(triggerKey, "RadioBox1_Click", chanTriggerEdge1Command);
                BindEvent(triggerKey, "RadioBox2_Click",chanTriggerEdge1Command);
                BindEvent(triggerKey, "RadioBox3_Click",chanTriggerEdge1Command);
                BindEvent(triggerKey, "ComboBox1_SelectedValueChanged", triggerManagerSetTriggerChannelViewFromTriggerSettingViewModelCommand);
                BindEvent(triggerKey, "ComboBox2_SelectedValueChanged", triggerManagerSetTriggerModeViewFromTriggerSettingViewModelCommand);
                BindEvent(streamingKey, "StreamingView_Load", TriggerInitialize);

                // Level buttons: 1 is next division, 2 is previous division, 5 is next step and 6
                // is previous step. For position, 3 is previous division and 4 is next division,
                // and the scroll bar offsets the position.
                BindEvent(triggerKey, "Button1_Click", moveNextTriggerLevelDivisionCommand);
                BindEvent(triggerKey, "Button2_Click", movePreviousTriggerLevelDivisionCommand);
                BindEvent(triggerKey, "Button5_Click", moveNextTriggerLevelStepCommand);
                BindEvent(triggerKey, "Button6_Click", movePreviousTriggerLevelStepCommand);
                BindEvent(triggerKey, "HScrollBar1_ValueChanged", offsetTriggerPositionCommand);
                BindEvent(triggerKey, "Button3_Click", movePreviousTriggerPositionDivisionCommand);
                BindEvent(triggerKey, "Button4_Click", moveNextTriggerPositionDivisionCommand);

                //タイムスケールコントロール
                TimeScaleSettingView timeScaleSettingView = new TimeScaleSettingView(timeKey, dynamicResource);
                // The time scale panel is placed at Y 557, below the trigger panel's top at 474.
                timeScaleSettingView.Location = new Point(261, 557);
                view.Controls.Add(timeScaleSettingView);
                TimeScaleViewModel timescaleViewModel = new TimeScaleViewModel();
                timeScaleSettingView.SetViewModel(timescaleViewModel);

                TimeScale timescale = this.timeScale;
                TimeScaleListPresenter tsListPresenter = new TimeScaleListPresenter(timescaleViewModel, timescale);
                TimeScalePresenter tsPresenter = new TimeScalePresenter(timescaleViewModel, timescale);
                timescale.TimeScaleListChanged += tsListPresenter.UpdateData;
                timescale.TimeScaleChanged += tsPresenter.UpdateData;
                // The last StreamingView_Load command, so the time scale initialises after the
                // model, the channels and the trigger manager.
                InitializeCommand timeScaleInitializeCommand = new InitializeCommand(timescale);
                this.BindEvent(streamingKey, "StreamingView_Load", timeScaleInitializeCommand);
                // ストリーミングの大部品 ここまで
            }
            // Returned on every path, including when a view already existed and nothing was built.
            return true;
        }


        /// <summary>
        /// ViewのイベントにCommandを登録する
        /// </summary>
        /// <param name="controlKey"></param>
        /// <param name="eventKey"></param>
        /// <param name="command"></param>
        private void BindEvent(string controlKey, string eventKey, IExecutableCommand command)
        {
            // The inner dictionary for a control key is created on first use. Commands for one
            // event are appended in call order, and the same command object may be listed under
            // several keys or more than once under one key.
            if (!this.viewCommandTable.ContainsKey(controlKey))
            {
                this.viewCommandTable.Add(controlKey, new Dictionary<string, List<IExecutableCommand>>());
            }
            // An existing list is extended rather than replaced. This is how StreamingView_Load
            // and the trigger pointer's MouseLeave come to carry several commands.
            if (this.viewCommandTable[controlKey].ContainsKey(eventKey))
            {
                this.viewCommandTable[controlKey][eventKey].Add(command);
            }
            else
            {
                this.viewCommandTable[controlKey].Add(eventKey, new List<IExecutableCommand>() { command });
            }
        }

        // 各メソッド ここから
        /// <summary>
        /// Viewから呼ばれるcommandを呼び出す関数
        /// </summary>
        /// <param name="controlKey"></param>
        /// <param name="eventKey"></param>
        private void View_EventFired(string controlKey, string eventKey)
        {
            // An unknown control key or event key does nothing and raises no error. Commands run
            // in the order they were bound, and a command whose CanExecute returns false is
            // skipped without stopping the rest.
            Dictionary<string, List<IExecutableCommand>> temp = null;
            if (viewCommandTable.TryGetValue(controlKey, out temp))
            {
                List<IExecutableCommand> controlCommands = null;
                if (temp.TryGetValue(eventKey, out controlCommands))
                {
                    foreach (var command in controlCommands)
                    {
                        // CanExecute is asked again each time an event fires, so the same command
                        // may run on one event and be skipped on the next.
                        if (command.CanExecute())
                        {
                            command.Execute();
                        }
                    }
                }
            }
        }
        // 各メソッド ここまで





        //以下IViewManagerの関数
        public void DeleteView()
        {
            // Only the streaming view is disposed here. The grid forms in childViews are not
            // touched. A document closed before its streaming view was shown has none; a disposed
            // view is dropped so that the next CreateView builds a new one.
            if (this.view != null)
                this.view.Dispose(); // Disposes the streaming view and the unmanaged resources it holds.
            this.view = null;
        }

        /// <summary>
        /// The error code is ignored: only a fixed line goes to the console, and LastError is left
        /// unchanged.
        /// </summary>
        public void ErrorNotify(int errorCode)
        {
            System.Console.WriteLine("ErrorNotify");
        }

        /// <summary>
        /// Only the streaming view is stopped; unlike Stop, open grid forms stay open. The view
        /// must exist, or the call fails on a null reference.
        /// </summary>
        public void ErrorStop()
        {
            this.view.Stop();
        }

        /// <summary>
        /// The shutdown flag is passed to the view. The result is true when the model reports it is
        /// no longer running after the view's prestop, telling the caller whether stopping may go
        /// on.
        /// </summary>
        public bool PreStop(bool shutdown)
        {
            this.lastError = 0;
            this.view.PreStop(shutdown);
            return !this.model.IsRunning;
        }

        /// <summary>
        /// The document is read only by InitView, so replacing it after the view is built has no
        /// effect inside this class.
        /// </summary>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
        }


        /// <summary>
        /// A false result from the view becomes a thrown exception with no message, so whenever
        /// this method returns normally it returns true.
        /// </summary>
        public bool Start()
        {
            this.lastError = 0;
            bool result = this.view.Start();
            if (result == false)
            {
                // no need to call SetLastError(int errorCode)
                throw new System.Exception();
            }
            return result;
        }


        /// <summary>
        /// The view is stopped first, then each visible grid form is closed. The forms stay in the
        /// queue, so a later Stop checks the same forms again.
        /// </summary>
        public void Stop()
        {
            this.view.Stop();
            foreach (var childView in childViews)
            {
                if (childView != null && childView.Visible)
                {
                    childView.Close();
                }
            }
        }

        /// <summary>
        /// Reports success without touching the view.
        /// </summary>
        public bool UpdateView()
        {
            return true;
        }

        /// <summary>
        /// The work is delegated to a new MemoryRelease object, which is given this manager.
        /// </summary>
        public void MemoryRelease()
        {
            new MemoryRelease().MemRelease(this);
        }

        #region メンバ変数
        /// <summary>
        /// This state object is passed to the PrestopCommand bound under the streaming view's
        /// PreStop event.
        /// </summary>
        private StreamingViewState state = new StreamingViewState();
        /// <summary>
        /// Maps control key to event key to the commands in binding order. BindEvent writes it and
        /// View_EventFired reads it.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<IExecutableCommand>>> viewCommandTable = new Dictionary<string, Dictionary<string, List<IExecutableCommand>>>();
        private Dictionary<string, IPresenter> presenterTable = new Dictionary<string, IPresenter>();
        private int lastError;
        /// <summary>
        /// Null until InitView builds the view and again after DeleteView. Start, Stop, PreStop and
        /// ErrorStop need it set.
        /// </summary>
        private StreamingView view;
        /// <summary>
        /// Holds the shared grid form first, then one form per channel in enumeration order; Stop
        /// walks it to close the visible ones.
        /// </summary>
        private Queue<GridForm> childViews = new Queue<GridForm>();
        private readonly ChannelManager channelManager;
        private readonly SignalManager signalManager;
        private readonly ScaleManager scaleManager;
        private readonly TimeManager timeManager;
        private readonly StreamingModel model;
        private readonly TimeScale timeScale;
        private readonly LoadManager lman;
        private readonly WaveLocationManager locMan;
        private readonly DynamicResourceTable dynamicResource;
        /// <summary>
        /// Used by InitView for the record-setting presenters and commands; recordManager below is
        /// a separate field of the same type.
        /// </summary>
        private readonly RecordManager recMan;

        private readonly TriggerManager triggerManager;
        private readonly RecordManager recordManager;
        private readonly string viewManName;
        private IDocument doc;
        /// <summary>
        /// Backs IsCreateView; set when InitView starts a build and never cleared here.
        /// </summary>
        private bool isCreateView;
        private BasicDataManager commuviewDataman;
        #endregion
    }
}
