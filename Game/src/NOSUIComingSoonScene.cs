/*
 * Scene with no behaviour beyond what NOSUIScene provides.
 */
using Impossible.Engine;
using Impossible.Game;


	public class NOSUIComingSoonScene : NOSUIScene {}
