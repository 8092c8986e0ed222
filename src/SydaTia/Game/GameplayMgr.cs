/*
 * Runs game startup and the periodic saving of play time. InitGameplay initialises CreditMgr. When
 * no user id is stored and the SDK channel is not "taptap", it closes the logo panel, opens the
 * credit login panel and leaves the rest to LoginCallBack; otherwise it continues directly. Both
 * paths create PlayerInfoMgr, run LoadRes to set up the loader, sprite handler, effect pools and
 * music, and close the logo or login panel. They then call StartGameplay, which subscribes to
 * pause, focus and quit events, initialises managers, opens the main panels and starts stamping
 * GameData with the last play time every 60 s.
 */
using System;
using SydaTia.Game;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public class GameplayMgr : TMonoSingleton<GameplayMgr>
    {
        private PlayerInfoMgr m_PlayInfoMgr;

        //资源加载
        private ResLoader m_Loader;

        //资源交互对象
        private SpritesHandler m_SprHandler;

        public ResLoader ResLoader { get { return m_Loader; } }
        public SpritesHandler GameSprHandler { get { return m_SprHandler; } }

        /// <summary>
        /// EffectControl.PlayEff parents its effects under this transform.
        /// </summary>
        public Transform trsRootEffect;
        public Transform trsRootEntity;

        /// <summary>
        /// Holds the id returned by Post2Really in StartTimeRecord.
        /// </summary>
        private int m_GameplayTimer;//逻辑时间记录
		private bool m_Inited;
        private bool m_IsPlaying;

        public bool isPlaying
        {
            get
            {
                return m_IsPlaying;
            }
            set
            {
                m_IsPlaying = value;
            }
        }

        public void InitGameplay()
		{
            Input.multiTouchEnabled = false;

            TMonoSingleton<CreditMgr>.S.InitInfo();

            // Skipping login needs a stored user id or the "taptap" channel.
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.userId) && !CustomExtensions.GetSDKChannel().Equals("taptap"))
            {
				CreditLoginPanel.OnLoginCallBack += LoginCallBack;
                TMonoSingleton<UIMgr>.S.ClosePanelAsUIID(UIID.LogoPanel);
                TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditLoginPanel);
                return;
            }

            TMonoSingleton<CreditMgr>.S.Init();

            m_PlayInfoMgr = new PlayerInfoMgr();
            LoadRes();

			TMonoSingleton<UIMgr>.S.ClosePanelAsUIID(UIID.LogoPanel);

			StartGameplay();
		}

        public void LoginCallBack(string wechatCode)
        {
            // Startup continues inside a Timer callback posted with 0.8 and 1, so the wechat code
            // reaches CreditMgr.Init only when that callback runs.
            Timer.S.Post2Scale((v) =>
            {
                TMonoSingleton<CreditMgr>.S.Init(wechatCode);
                m_PlayInfoMgr = new PlayerInfoMgr();
                LoadRes();

                TMonoSingleton<UIMgr>.S.ClosePanelAsUIID(CreditUI.CreditLoginPanel);
                StartGameplay();

            }, 0.8f, 1);
        }

        /// <summary>
        /// The loader is allocated before InitGamePool because EffectControl loads its prefabs
        /// through it.
        /// </summary>
        private void LoadRes()
        {
            m_Loader = ResLoader.Allocate(GetType().Name);
            m_SprHandler = new SpritesHandler();

            InitGamePool();
            InitAudio();
        }

		private void StartGameplay()
        {
            TSingleton<EventSystem>.S.Register(EngineEventID.OnApplicationPauseChange, OnGamePauseChange);
            TSingleton<EventSystem>.S.Register(EngineEventID.OnApplicationFocusChange, OnGameFocusChange);
            TSingleton<EventSystem>.S.Register(EngineEventID.OnApplicationQuit, OnGameQuit);

            //Manager初始化
            TSingleton<GetPropertyMgr>.S.Init();
            TSingleton<DropCoinMgr>.S.Init();

            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.GamingPanel);
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.MainPanel);
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.WorldUIPanel);

            // Passing false here only starts the repeating time record; the pause path passes
            // true.
            CheckTimeReward(false);

            TSingleton<CreditServerMgr>.S.GetServerTime(()=>
            {
                // 初始化优先使用服务器时间
                DataClassHandler<CreditJackpotData>.data.CheckNewRound();
            });
            
			TSingleton<CreditTaskMgr>.S.RegisterValidator(new GameParamValidator());
			TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskTrigger);
		}
		
		private void InitAudio()
        {
            int musicKey = TMonoSingleton<AudioMgr>.S.PlayBg(TDConstTable.QueryString(ConstType.SOUND_MAINBGM, ""), true);
            TMonoSingleton<AudioMgr>.S.SetVolume(musicKey, 1);
            
            SoundButton.defaultClickSound = TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON, "");
        }
		
		protected void InitGamePool()
        {
            TMonoSingleton<EffectControl>.S.InitEffectControl(m_Loader);
        }
		
		/// <summary>
		/// Stamps once immediately, then again every 60 s of real time.
		/// </summary>
		public void StartTimeRecord()
        {
            OnGameTimeRecord(0);
            m_GameplayTimer = TMonoSingleton<Timer>.S.Post2Really(OnGameTimeRecord, 60, -1);
		}

		/// <summary>
		/// args[0] carries the pause flag. Only on resume does this re-check the time reward and
		/// save BallMgr, when one exists.
		/// </summary>
		private void OnGamePauseChange(int key, params object[] args)
		{
            if (!(bool)args[0])
            {
                Ixberex.Log.i("Game Unpause.");
                this.CheckTimeReward(true);
                if (TMonoSingleton<BallMgr>.S != null)
                {
                    TMonoSingleton<BallMgr>.S.SaveData();
                }
            }
        }

        private void OnGameFocusChange(int key, params object[] args)
        {
            // Saves only when focus is lost, that is, when args[0] is false.
            if ((bool)args[0]) return;
            DataClassHandler<GameData>.Save();
        }

        private void OnGameQuit(int key, params object[] args)
        {
            DataClassHandler<GameData>.Save();
        }
		
		private void OnGameTimeRecord(int count)
		{
            DataClassHandler<GameData>.data.SetLastPlayTime(CustomExtensions.GetTimeStamp());

            DataClassHandler<GameData>.data.ResetDailyParams();


            DataClassHandler<GameData>.Save();
		}

        /// <summary>
        /// Reads the stored last-play stamp as milliseconds since the Unix epoch and measures the
        /// seconds from it to UTC now; an empty or "0" stamp skips the check. A resumed game that
        /// was away more than 120 s runs PlayOffTimeInter, e.g. a stamp 150,000 ms old gives 150 s.
        /// </summary>
        private void CheckTimeReward(bool isPauseCheck = false)
        {
            string lastTime = DataClassHandler<GameData>.data.lastPlayTimeString;
            if (!string.IsNullOrEmpty(lastTime) && lastTime != "0")
            {
                DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                string currTimeString = CustomExtensions.GetTimeStamp();
                if (!string.IsNullOrEmpty(currTimeString))
                {
                    long stamp = long.Parse(currTimeString);
                    long.TryParse(lastTime, out stamp);
                    DateTime lastDateTime = startTime.AddMilliseconds(stamp);

                    int totalSeconds = (int)(DateTime.UtcNow - lastDateTime).TotalSeconds;

                    Log.i(totalSeconds);

                    if (totalSeconds > 120)
                    {
                        if (isPauseCheck)
                        {
                            PlayOffTimeInter();
                        }
                    }
                }
            }

            // Resuming only refreshes the stamp, while the startup call starts the repeating
            // record, so no extra timer is posted on each resume.
            if (isPauseCheck)
            {
                DataClassHandler<GameData>.data.SetLastPlayTime(CustomExtensions.GetTimeStamp());
            }
            else
            {
                StartTimeRecord();
            }
        }
        //检测网络
        public  bool CheckisOnline()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return false;
            }
            return true;
        }

        private void PlayOffTimeInter()
        {
        }
    }
}
