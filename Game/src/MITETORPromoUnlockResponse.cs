/*
 * Holds a message and a code string; the constructor calls Reset, so both start as empty strings
 * rather than null.
 */
using Impossible.Engine;
using Impossible.Engine.Collections;
using Impossible.Engine.Json;
using Impossible.Debug;


public class MITETORPromoUnlockResponse {
	public string message;
	public string code;

	public MITETORPromoUnlockResponse(){
		Reset();
	}
	public void Reset(){
		message=string.Empty;
		code=string.Empty;
	}
}
