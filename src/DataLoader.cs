/*
 * Fills GameState with the starting match data: two teams with ids 0 and 1 and three players each,
 * with ids drawn from GameState.GetPlayerId. Each player gets stats between 1 and 5 and a starting
 * square and facing. The ball goes to one home player. The home side starts on low x squares
 * facing east and the away side on higher x squares facing west. GameController.ReDeploy repeats
 * these squares by player name after a goal, so both places must change together.
 */
using UnityEngine;

public class DataLoader
{
    public static void Load()
    {
        GameState gamestate = GameState.Instance;

        Team homeTeam = new Team();
        homeTeam.Id = 0;
        homeTeam.Name = "Imaginary Moodrid";

        gamestate.HomeTeam = homeTeam;

        Team awayTeam = new Team();
        awayTeam.Id = 1;
        awayTeam.Name = "Sparta Mooscow";

        gamestate.AwayTeam = awayTeam;


        Player franco = new Player();
        franco.Id = gamestate.GetPlayerId();
        franco.Name = "Franco";
        // UIBehaviour.SetStat colours 1 to 2 as bad, 3 to 4 as ok and 5 as good.
        franco.Control = 4;
        franco.Dribbling = 1;
        franco.Interception = 4;
        franco.Tackling = 5;
        franco.Shooting = 1;
        franco.Passing = 2;
        franco.Speed = 1;

        Player roberto = new Player();
        roberto.Id = gamestate.GetPlayerId();
        roberto.Name = "Roberto";
        roberto.Control = 4;
        roberto.Dribbling = 3;
        roberto.Interception = 2;
        roberto.Tackling = 2;
        roberto.Shooting = 4;
        roberto.Passing = 5;
        roberto.Speed = 2;

        Player diego = new Player();
        diego.Id = gamestate.GetPlayerId();
        diego.Name = "Diego";
        diego.Control = 4;
        diego.Dribbling = 5;
        diego.Interception = 1;
        diego.Tackling = 1;
        diego.Shooting = 5;
        diego.Passing = 4;
        diego.Speed = 3;

        Player paolo = new Player();
        paolo.Id = gamestate.GetPlayerId();
        paolo.Name = "Paolo";
        paolo.Control = 3;
        paolo.Dribbling = 3;
        paolo.Interception = 4;
        paolo.Tackling = 4;
        paolo.Shooting = 2;
        paolo.Passing = 3;
        paolo.Speed = 2;

        Player lothar = new Player();
        lothar.Id = gamestate.GetPlayerId();
        lothar.Name = "Lothar";
        lothar.Control = 5;
        lothar.Dribbling = 3;
        lothar.Interception = 4;
        lothar.Tackling = 3;
        lothar.Shooting = 3;
        lothar.Passing = 3;
        lothar.Speed = 3;

        Player johan = new Player();
        johan.Id = gamestate.GetPlayerId();
        johan.Name = "Johan";
        johan.Control = 4;
        johan.Dribbling = 4;
        johan.Interception = 2;
        johan.Tackling = 2;
        johan.Shooting = 4;
        johan.Passing = 5;
        johan.Speed = 2;

        awayTeam.AddPlayer(paolo);
        awayTeam.AddPlayer(lothar);
        awayTeam.AddPlayer(johan);

        homeTeam.AddPlayer(franco);
        homeTeam.AddPlayer(roberto);
        homeTeam.AddPlayer(diego);

        // Possession is set before positions; the squares below only take effect when
        // GameController.Start deploys pieces from them.
        gamestate.SetBallToPlayer(diego);

        // Set player starting positions
        diego.PosX = 4;
        diego.posZ = 2;
        // BuffleBehaviour turns this facing into the piece's starting rotation on its first
        // Update.
        diego.CurrentFacing = Facing.EAST;

        roberto.PosX = 4;
        roberto.posZ = 5;
        roberto.CurrentFacing = Facing.EAST;

        franco.PosX = 1;
        franco.posZ = 4;
        franco.CurrentFacing = Facing.EAST;

        johan.PosX = 7;
        johan.posZ = 2;
        johan.CurrentFacing = Facing.WEST;

        lothar.PosX = 7;
        lothar.posZ = 5;
        lothar.CurrentFacing = Facing.WEST;

        paolo.PosX = 10;
        paolo.posZ = 3;
        paolo.CurrentFacing = Facing.WEST;
    }
}
