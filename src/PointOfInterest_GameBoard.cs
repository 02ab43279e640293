using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PointOfInterest_GameBoard : PointOfInterest
{
    public List<GamePiece> gamePieces;
    public ActionObjectExecutor tempEndGameExecutor;    //will run on game exit
    public ActionObjectExecutor endGameEnergyExecutor;  //will run on beginning of energy section    
    public Transform overrideTarget;                    //overrides new board position
    public HexGrid worldGrid;                           //the grid that this board resides on

    private BoardHandler boardInstance;    
    public GameObject playButton;
    public GameDefinition gameDefFile;
    public GuideCreature gameGuideCreature;

    bool hasFocus;
    bool activeGame;
    float cameraFOV = 16.5f;
    float cameraFOVShortAspect = 18.0f;

    public override void OnGainedFocus(){
        hasFocus = true;
        base.OnGainedFocus();
        playButton.GetComponentInChildren<Button>(true).Select();
        gameGuideCreature.OnGainedFocus();
    }

    public override void OnLostFocus(){
        hasFocus = false;        
        gameGuideCreature.OnLostFocus();
    }

    public void UpdatePlayButtonVisibility(){
        if(playButton){
            playButton.SetActive( ShouldShowPlayButton() );
        }
    }

    bool ShouldShowPlayButton(){
        bool bShow = hasFocus && !CinematicMode.IsActive && !activeGame && !GamePiece.AnyGamePieceRunningActionObject() && ActionObjectEngine.globalAOLListsRunning == 0;
        return bShow;
    }

    public void Update(){
        UpdatePlayButtonVisibility();
    }

    public void StartGame(){
        activeGame = true;
        
        CameraOverrideParms parms = new CameraOverrideParms();
        parms.overrideTime = 0.0f;
        parms.blendInTime = 2.0f;
        parms.blendOutTime = 1.5f;
        parms.overrideID = "gameCam";
        parms.asyncrounousBlendOut = true;
        parms.FOVOverride = cameraFOV;
        parms.activateCinematicMode = false;
        parms.priority = -1;

        bool isShortAspect = false;

        //case 26096: client reported that IPhone 8 wasn't getting the right FOV.
        //the issue is that at 1334x750 the aspect ratio is 1.777778, equal to 16:9, but I can't seem to figure out how it's getting rounded down. 
        //This makes it calculate the zoom at a FOV that is too big for the camera, causing it to appear zoomed out too far.
        //this forces it to use the old calculation if the rounding error would otherwise make the aspect ratio appear shorter (i.e. 1333/750)
        //known affected devices: iPhone 5 with 1334 x 750 resolution, iphone 8.
        if(Application.isMobilePlatform){
            float screenAspect = Screen.width / (float) Screen.height;
            isShortAspect = (screenAspect + 0.01f) >= 16/9.0f;
        }

        if( isShortAspect )
        {
            parms.distanceOverride = 27.86f;
            parms.cameraSpaceOffset = new Vector2(-0.8f, 0.0f);
        }else{            
            parms.FOVOverride = cameraFOVShortAspect;
        }
        Transform target =  (overrideTarget) ? overrideTarget : MetaWorldCamera.Instance().targetNode.transform;
        MetaWorldCamera.Instance().AddCameraOverride(parms, target);

        boardInstance = new GameObject("BoardHandler", typeof(BoardHandler)).GetComponent<BoardHandler>();
        boardInstance.transform.position = transform.position;

        boardInstance.StartRoundWithPieceTemplates(this);
        boardInstance.onGameExited = NotifyGameExited;
        boardInstance.onGameFinished = NotifyGameFinished;

        foreach (var t in gamePieces) {
            t.gameObject.SetActive (false);
        }
        gameGuideCreature.OnGameStarted();
    }

    public void OnPressPlay(){
        StartGame();        
    }


    public void NotifyGameFinished(){
        MetaWorldCamera.Instance().EndCameraOverrideByID("gameCam");
    }

    public void NotifyCreatureEnergyStarted(){
        if(endGameEnergyExecutor){
            endGameEnergyExecutor.Execute();
        }
    }

    public void NotifyGameExited(){
        MetaWorldCamera.Instance().EndCameraOverrideByID("gameCam");
        activeGame = false;

        foreach (var t in gamePieces) {
            t.gameObject.SetActive (true);
        }
        Destroy(boardInstance.gameObject);
        playButton.SetActive(true);
        WorldInteraction.Instance().SetCurrentGrid(worldGrid);
        worldGrid.DispatchGameplayEvent(GameplayEventType.GameRoundFinished);

        if(tempEndGameExecutor){
            tempEndGameExecutor.Execute();
        }
    }
}
