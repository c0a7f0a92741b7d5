using PureMVC.Interfaces;
using PureMVC.Patterns;
using System.Collections.Generic;
using UnityEngine;

// use this command to control the whole FTE flow
public class FTEFlowCommand : SimpleCommand
{
    public static bool FTEEnabled = true;

    // current state index in statesQueue
    public static int currentStateIndex = -1;

    protected class State
    {
        public State(string id, System.Action<object> startAction, System.Action<object> completeAction = null, string biID = null)
        {
            this.id = id;
            this.startAction = startAction;
            this.completeAction = completeAction;
            this.biID = biID;
        }

        // state ID
        private string id;
        public string ID
        {
            get
            {
                return this.id;
            }
        }

        // custom start action
        private System.Action<object> startAction;
        public System.Action<object> StartAction
        {
            get
            {
                return this.startAction;
            }
        }

        // custom complete action
        private System.Action<object> completeAction;
        public System.Action<object> CompleteAction
        {
            get
            {
                return this.completeAction;
            }
        }

        // store the save point ID after the state complete.
        private string biID;
        public string BiID
        {
            get
            {
                return this.biID;
            }
        }
    }


    protected class StateID
    {
        public const string INIT_FTE = "initFTE";
        public const string STORYBOARD_A = "storyboardA";
        public const string STORYBOARD_B = "storyboardB";
        public const string STORYBOARD_C = "storyboardC";
        public const string CITY_ANIM = "cityAnim";
        public const string GUIDANCE_TASK_A = "guidanceTaskA";
        public const string STORYBOARD_D = "storyboardD";
        public const string STORYBOARD_E = "storyboardE";
        public const string STORYBOARD_F = "storyboardF";
        public const string GUIDANCE_TASK_B = "guidanceTaskB";
        public const string CHOOSE_NAME = "chooseName";
        public const string SEED_BASIC_DATA = "seedBasicData";
        public const string COMPLETE_FTE = "completeFTE";
        public const string GUIDANCE_ALLIANCE_BUILDING = "guidanceAllianceBuilding";


    }

    protected List<State> statesQueue
    {
        get
        {
            List<State> tempStatesQueue = new List<State>();

            if (FTEFlowCommand.FTEEnabled)
            {
                tempStatesQueue.Add(new State(StateID.STORYBOARD_A,
                        this.ShowCurrentStateStoryboardAction,
                        null,
                        "2002010"));


                tempStatesQueue.Add(new State(StateID.STORYBOARD_B,
                        this.ShowCurrentStateStoryboardAction,
                        null,
                        "2002020"));


                tempStatesQueue.Add(new State(StateID.STORYBOARD_C,
                        this.ShowCurrentStateStoryboardAction,
                        this.HideStoryboardAction,
                        "2002030"));

                tempStatesQueue.Add(new State(StateID.GUIDANCE_TASK_A,
                            this.StartGuidanceTaskAAction));

                tempStatesQueue.Add(new State(StateID.STORYBOARD_D,
                        this.ShowCurrentStateStoryboardAction,
                        this.HideStoryboardAction,
                        "3004080"));                        

                tempStatesQueue.Add(new State(StateID.GUIDANCE_TASK_B,
                            this.StartGuidanceTaskBAction));

            }
            else
            {
                ItemsManifestProxy.itemsManifestVO.LoadProtoItems();
            }

            tempStatesQueue.Add(new State(StateID.CHOOSE_NAME,
                        this.OpenChooseNameDialogAction));

            tempStatesQueue.Add(new State(StateID.SEED_BASIC_DATA,
                        this.SeedBasicDataAction));

            tempStatesQueue.Add(new State(StateID.COMPLETE_FTE,
                        this.CompleteFTEAction));

            return tempStatesQueue;
        }
    }

    protected State currentState
    {
        get
        {
            if (currentStateIndex > -1)
            {
                return this.statesQueue[currentStateIndex];
            }

            return null;
        }
    }

    protected void TriggerNextState(object arg = null)
    {
        // tirgger complete action and save biID if the state is not null
        if (this.currentState != null)
        {
            System.Action<object> completeAction = this.currentState.CompleteAction;
            if (completeAction != null)
            {
                completeAction(arg);
            }

            // the complete action are maybe show a dialog or guidance, so we need to save bi id here
            string biID = this.currentState.BiID;
            this.SaveBiID(biID);
        }

        // move forward to next state
        ++currentStateIndex;

        // trigger the next state start action
        this.currentState.StartAction(arg);
    }

    // proxy
    protected PlayerProxy playerProxy
    {
        get
        {
            return Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
        }
    }

    protected StoryboardProxy storyboardProxy
    {
        get
        {
            return Facade.RetrieveProxy("storyboard") as StoryboardProxy;
        }
    }

    protected DialogsProxy dialogsProxy
    {
        get
        {
            return Facade.RetrieveProxy("dialogs") as DialogsProxy;
        }
    }

    protected GuidanceProxy GuidanceProxy
    {
        get
        {
            return Facade.RetrieveProxy("guidance") as GuidanceProxy;
        }
    }

    override public void Execute(INotification notification)
    {
        base.Execute(notification);

        if (ApplicationVO.fte_complete == true)
        {
            return;
        }

        object arg = notification.Body;
        switch (notification.Name)
        {
            case "startup":
            case "storyboardNextButtonClicked":
            case "guidanceTaskStopped":
            case "cityAnimComplete":
                this.TriggerNextState(arg);
                break;

            // when the FTE guidance(most of them are NO-FORCE) complete, new we save its BiID
            case "completeGuidanceStep":
                string biID = (arg as GuidanceStepVO).BiID;
                this.SaveBiID(biID);
                break;
        }
    }

    // save FTE flow steps bi id, so server can know the progress of the FTE
    private void SaveBiID(string biID)
    {
        if (string.IsNullOrEmpty(biID))
        {
            return;
        }

        // save FTE steps bi
        this.playerProxy.SaveGuidanceSteps(biID);
    }

    // FTE actions for every state
    private void ShowCurrentStateStoryboardAction(object arg)
    {
        // construct sroyboardID from stateID
        Dictionary<string, string> stateID_to_storyboardID = new Dictionary<string, string>() {
                                                                {StateID.STORYBOARD_A , "a"},
                                                                {StateID.STORYBOARD_B , "b"},
                                                                {StateID.STORYBOARD_C , "c"},
                                                                {StateID.STORYBOARD_D , "d"},
                                                                {StateID.STORYBOARD_E , "e"},
                                                                {StateID.STORYBOARD_F , "f"}
                                                                };

        // show the storyboard
        this.storyboardProxy.ShowStoryboard(stateID_to_storyboardID[this.currentState.ID]);

        SendNotification("fteResetView", null);
    }

    private void HideStoryboardAction(object arg)
    {
        // hide the storybaord
        this.storyboardProxy.HideStoryboard();
    }

    private void StartCityAnim(object arg)
    {
        this.SendNotification("introStoryboardsComple");
    }

    private void StartGuidanceTaskAAction(object arg)
    {
        this.StartGuidanceTask("taskA", false);
    }

    private void StartGuidanceTaskBAction(object arg)
    {
        this.StartGuidanceTask("taskB", false);
    }

    private void StartGuidanceTask(string taskID, bool saveAsComplete = true)
    {
        this.GuidanceProxy.StartTask("fte_" + taskID, saveAsComplete);
    }

    private void OpenChooseNameDialogAction(object arg)
    {
        // call back function after login
        System.Action<SignInVO> onStartUpReady = delegate(SignInVO obj)
        {
            this.TriggerNextState(obj);
        };

        // call startUp command
        this.playerProxy.FteComplete(onStartUpReady);
    }

    private void SeedBasicDataAction(object arg)
    {
        MainContainer.Instance.StartCoroutine(this.SeedBasicCoroutine(arg));
    }

    private System.Collections.IEnumerator SeedBasicCoroutine(object arg)
    {
        SignInVO signinVo = arg as SignInVO;

        // seed application vo
        ApplicationProxy applicationProxy = Facade.RetrieveProxy("ApplicationProxy") as ApplicationProxy;
        applicationProxy.SeedApplicationVOFromSignInVO(signinVo);

        // finished fte will offline
        applicationProxy.OfflineMode = false;
        // set to not fte
        applicationProxy.ViewFTE = true;

        // read gds
        CSVReader.ReadGameDataTables2(ApplicationVO.gds_group);

        yield return new WaitForSeconds(1.0f);
        // load manifest view
        ManifestProxy.loadManifest(null, true);

        yield return new WaitForSeconds(1.0f);
        // load localization from server cdn
        if (ManifestProxy.manifestVO.locale_split_test)
        {
            PrivetorUtilities.DI18n.Load(GameSettings.getGameLanguage(), null);
        }

        // destroy materials and movie clips after FTE complete
        this.DestroyViewComponents();

        this.TriggerNextState(signinVo);
    }

    private void CloseCurrentDialogAction(object arg)
    {
        this.dialogsProxy.CloseCurrentDialog();
    }

    private void DestroyViewComponents()
    {
        MainContainer mainContainer = MainContainer.Instance;

        // destroy storyboard in memory
        mainContainer.DestroyStoryBoard();
    }

    private void CompleteFTEAction(object arg)
    {
        // let view component to do some finish action
        SendNotification("fteComplete", arg);
        
#if UNITY_ANDROID || UNITY_IPHONE
        if (ApplicationVO.sessionId != null)
        {
            Debuger.LogWarning("GATALogin");
            GATA.GATALogin(ApplicationVO.sessionId, string.Empty);
            GATA.RoleCreate(ApplicationVO.sessionId, ApplicationVO.realmId);
        }
#endif
    }   
}
