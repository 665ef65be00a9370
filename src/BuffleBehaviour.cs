/*
 * Drives one player's piece each frame. The Start methods raise the player's IsMoving or IsActing
 * flag, lock GameState as busy and record a path or ball target. Update then runs Move, or Pass,
 * Shoot or Tackle as chosen by GameState.SavedState, until the action ends. Each ending clears the
 * flag, sets HasMoved or HasActed and releases the busy lock. Pass and shot outcomes are decided
 * by GameState before anything is animated.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffleBehaviour : MonoBehaviour
{
    /// <summary>
    /// Assigned by GameController.DeployBuffle right after instantiation; while it is null Update
    /// does nothing.
    /// </summary>
    public Player CurrentPlayer;
    /// <summary>
    /// Only this model is turned to face the way it travels or plays the ball; the component's own
    /// transform is what moves across squares.
    /// </summary>
    public GameObject BuffleObject;
    public GameObject BallObject;
    public GameObject SelectedObject;
    public bool IsSetUp;
    /// <summary>
    /// Square the ball flies to: the chosen square on success, or the blocking player's square on
    /// failure.
    /// </summary>
    public Pos2d BallTarget;

    private bool ActionFailed;
    public List<Pos2d> MovePath = new List<Pos2d>();

    /// <summary>
    /// Per-second rates scaled by frame time: turnSpeed sets the Slerp fraction, moveSpeed and
    /// passSpeed are units per second for MoveTowards.
    /// </summary>
    private float turnSpeed = 6;
    private float moveSpeed = 4;
    private float passSpeed = 8;

    void Start()
    
            
{

    }

    /// <summary>
    /// Exact float equality holds because Vector3.MoveTowards returns the target itself once the
    /// remaining distance fits in one step.
    /// </summary>
    private bool Reached(Pos2d target)
    {
        return transform.position.x == target.X && transform.position.z == target.Z;
    }

    public void StartPassing(Pos2d pos)
    {
        // The result is settled here, before any animation, so the flight in Pass only shows an
        // outcome already decided.
        bool success = GameState.Instance.ResolvePass();
        
        CurrentPlayer.IsActing = true;
        GameState.Instance.SetBusy(true);
        if (success)
        {
            BallTarget = pos;
            ActionFailed = false;
        }
        else
        {
            ActionFailed = true;
            // A blocked pass flies to the blocker's square, which Pass later uses to hand
            // possession to that blocker.
            BallTarget = new Pos2d(GameState.Instance.BlockingPlayer.PosX, GameState.Instance.BlockingPlayer.posZ);
        }

        GameController.Instance.ShowBall(new Pos2d(CurrentPlayer.PosX, CurrentPlayer.posZ));
    }

    public void StartTackling(Pos2d pos)
    {
        CurrentPlayer.IsActing = true;
        GameState.Instance.SetBusy(true);
    }

    public void StartMoving(List<Pos2d> path)
    {
        // The list is kept by reference, so Move's RemoveAt also shortens the caller's list.
        MovePath = path;
        CurrentPlayer.IsMoving = true;
        GameState.Instance.SetBusy(true);
    }

    public void StartShooting(Pos2d pos)
    {
        CurrentPlayer.IsActing = true;
        GameState.Instance.SetBusy(true);
        
        bool success = GameState.Instance.ResolveShot();

        if (success)
        {
            BallTarget = pos;
            ActionFailed = false;
        }
        else
        {
            ActionFailed = true;
            BallTarget = new Pos2d(GameState.Instance.BlockingPlayer.PosX, GameState.Instance.BlockingPlayer.posZ);
        }

        GameController.Instance.ShowBall(new Pos2d(CurrentPlayer.PosX, CurrentPlayer.posZ));
    }

    /// <summary>
    /// Finishes within one frame: clears the acting flags and busy lock, then lets
    /// GameState.ResolveTackle settle the outcome.
    /// </summary>
    public void Tackle(float dt)
    {
        CurrentPlayer.IsActing = false;
        CurrentPlayer.HasActed = true;
        GameState.Instance.SetBusy(false);

        GameState.Instance.ResolveTackle();
    }

    public void Shoot(float dt)
    {
        GameObject ball = GameController.Instance.TheBall;
        // Runs until the ball's x and z exactly equal the target, which MoveTowards reaches on its
        // last step; y is left out because the ball starts at 0 and travels toward 1.
        if (ball.transform.position.x != BallTarget.X ||
            ball.transform.position.z != BallTarget.Z)
        {
            Vector3 from = transform.position;
            Vector3 ballpos = ball.transform.position;
            Vector3 to = new Vector3(BallTarget.X, 1, BallTarget.Z);
            // The +0.5 offsets cancel in the subtraction below and both heights are 1, so the look
            // direction is the flat x/z difference from shooter to target.
            Vector3 froml = new Vector3(from.x + 0.5f, 1, from.z + 0.5f);
            Vector3 tol = new Vector3(to.x + 0.5f, 1, to.z + 0.5f);

            Quaternion rot = Quaternion.LookRotation(tol - froml);
            // Slerp by turnSpeed*dt closes part of the remaining angle each frame: at 60 fps that
            // is about 6*0.0167 = 0.1 of it, so the model eases round.
            BuffleObject.transform.rotation = Quaternion.Slerp(BuffleObject.transform.rotation, rot, turnSpeed * dt);
            ball.transform.position = Vector3.MoveTowards(ballpos, to, dt * passSpeed);
        }
        else
        {
            CurrentPlayer.IsActing = false;
            CurrentPlayer.HasActed = true;
            GameState.Instance.SetBusy(false);
            GameController.Instance.HideBall();

            if (ActionFailed)
            {
                GameState.Instance.PlayerInPosession = GameState.Instance.BlockingPlayer;
                GameController.Instance.UI.ShowFailed();
            }
            else
            {
                // A home goal restarts with the away side in possession and an away goal with the
                // home side, since ReDeploy's argument names the side that gets the ball.
                if (CurrentPlayer.CurrentTeam == GameState.Instance.HomeTeam)
                {
                    GameState.Instance.HomeGoals++;
                    // ReDeploy destroys every piece including this one, but Unity defers Destroy
                    // to the end of the frame, so the goal banner below still shows.
                    GameController.Instance.ReDeploy(false);
                }
                else
                {
                    GameState.Instance.AwayGoals++;
                    GameController.Instance.ReDeploy(true);
                }
                GameController.Instance.UI.ShowGoal();
            }
        }
    }

    public void Pass(float dt)
    {
        GameObject ball = GameController.Instance.TheBall;
        if (ball.transform.position.x != BallTarget.X ||
            ball.transform.position.z != BallTarget.Z)
        {
            Vector3 from = transform.position;
            Vector3 ballpos = ball.transform.position;
            Vector3 to = new Vector3(BallTarget.X, 1, BallTarget.Z);
            Vector3 froml = new Vector3(from.x + 0.5f, 1, from.z + 0.5f);
            Vector3 tol = new Vector3(to.x + 0.5f, 1, to.z + 0.5f);

            Quaternion rot = Quaternion.LookRotation(tol - froml);
            BuffleObject.transform.rotation = Quaternion.Slerp(BuffleObject.transform.rotation, rot, turnSpeed * dt);
            ball.transform.position = Vector3.MoveTowards(ballpos, to, dt * passSpeed);
        }
        else
        {
            CurrentPlayer.IsActing = false;
            CurrentPlayer.HasActed = true;
            GameState.Instance.SetBusy(false);
            // The receiver is whoever stands on BallTarget, so a blocked pass hands the ball to
            // the blocker chosen in StartPassing.
            Player newPlayer = PathfindingHelpers.GetPlayerAtPosition(GameState.Instance, BallTarget);
            GameState.Instance.PlayerInPosession = newPlayer;
            GameController.Instance.HideBall();
        }
    }

    /// <summary>
    /// Walks one waypoint at a time: it steps toward the front waypoint until reached, then commits
    /// the player's grid square and drops that waypoint; an empty path ends the move.
    /// </summary>
    public void Move(float dt)
    {
        if (MovePath.Count > 0)
        {
            if (Reached(MovePath[0]) == false)
            {
                Vector3 to = new Vector3(MovePath[0].X, 1, MovePath[0].Z);
                Vector3 from = transform.position;
                Vector3 froml = new Vector3(from.x + 0.5f, 1, from.z + 0.5f);
                Vector3 tol = new Vector3(to.x + 0.5f, 1, to.z + 0.5f);
                transform.position = Vector3.MoveTowards(from, to, dt * moveSpeed);

                Quaternion rot = Quaternion.LookRotation(tol - froml);
                BuffleObject.transform.rotation = Quaternion.Slerp(BuffleObject.transform.rotation, rot, turnSpeed * dt);
            }
            else
            {
                // The player's logical square changes only on arrival, so GameState keeps the
                // previous square while the piece is between two.
                CurrentPlayer.PosX = MovePath[0].X;
                CurrentPlayer.posZ = MovePath[0].Z;
                MovePath.RemoveAt(0);
            }
        }
        else
        {
            // We at end, stop moving
            CurrentPlayer.IsMoving = false;
            CurrentPlayer.HasMoved = true;
            GameState.Instance.SetBusy(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (CurrentPlayer == null)
            return;

        GameState gamestate = GameState.Instance;

        if (IsSetUp == false)
        {
            SelectedObject.SetActive(false);
            BuffleObject.transform.eulerAngles = new Vector3(0, PathfindingHelpers.FacingToDegrees(CurrentPlayer.CurrentFacing), 0);
            IsSetUp = true;
        }
        else
        {
            if (gamestate.CurrentPlayState == PlayStates.HOMETURN || gamestate.CurrentPlayState == PlayStates.AWAYTURN || gamestate.CurrentPlayState == PlayStates.HALFTIME)
            {
                // The held ball shows on the holder's piece only while it is not acting, because
                // passes and shots fly the shared ball instead.
                BallObject.SetActive(gamestate.BallInPosession && gamestate.PlayerInPosession == CurrentPlayer && CurrentPlayer.IsActing == false);

                if (CurrentPlayer.IsMoving)
                    Move(Time.deltaTime);

                if (CurrentPlayer.IsActing && GameState.Instance.SavedState == PlayerStates.PASS)
                    Pass(Time.deltaTime);

                if (CurrentPlayer.IsActing && GameState.Instance.SavedState == PlayerStates.SHOOT)
                    Shoot(Time.deltaTime);

                if (CurrentPlayer.IsActing && GameState.Instance.SavedState == PlayerStates.TACKLE)
                    Tackle(Time.deltaTime);

                if (gamestate.GetCurrentPlayer() == CurrentPlayer)
                {
                    SelectedObject.SetActive(true);
                    SelectedObject.transform.Rotate(Vector3.up, Time.deltaTime * 45);
                }
                else
                {
                    SelectedObject.SetActive(false);
                }
            }
        }

    }
}
