public enum SystemState {
	MainMenu,
	Play,
	Pause,
	PlayEnd
}
