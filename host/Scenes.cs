// The host's scene list: each scene's build action stands in for its scene file.
using UnityEngine;

public static partial class Scenes {

	public static void RegisterAll() {
		EngineRunner.RegisterScene(0, "Start0Scene", Start0Scene);
		EngineRunner.RegisterScene(1, "FirstScene", FirstScene);
		EngineRunner.RegisterScene(2, "Intro", Intro);
		EngineRunner.RegisterScene(3, "Tutorial", Tutorial);
		EngineRunner.RegisterScene(4, "LevelSelect", LevelSelect);
		EngineRunner.RegisterScene(5, "Game", Game);
		EngineRunner.RegisterScene(6, "Outro", Outro);
		EngineRunner.RegisterScene(7, "MultiplayerMenu", MultiplayerMenu);
		EngineRunner.RegisterScene(8, "MultiplayerLevel", MultiplayerLevel);
		EngineRunner.RegisterScene(9, "LeaderBoard", LeaderBoard);
	}
}
