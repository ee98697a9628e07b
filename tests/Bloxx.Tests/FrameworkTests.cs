/*
 * Unit tests of small framework pieces, with no server: state machine callback order, one-shot
 * signals, HSL lightness on colours, float bit conversion, and the Facebook validation hash.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using DravatroExtensionMethods;
using SbkExtensionMethods;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
	[Fact]
	public void StateMachineSwitchesAtOnceUnloadingTheOldStateBeforeLoadingTheNew()
	{
		List<string> vCalls = new List<string>();
		StateMachine vFsm = new StateMachine();
		vFsm.Init();
		vFsm.AddState(1);
		vFsm.AddCallback(1, StateMachine.callback_state_load, () => vCalls.Add("load1"));
		vFsm.AddCallback(1, StateMachine.callback_state_unload, () => vCalls.Add("unload1"));
		vFsm.AddCallback(1, StateMachine.callback_update, () => vCalls.Add("update1"));
		// State 2 gets callbacks without an AddState call. Its load already sees 2 as the current
		// state.
		vFsm.AddCallback(2, StateMachine.callback_state_load, () => { vCalls.Add("load2 in " + vFsm.GetCurrentState()); });
		vFsm.AddCallback(2, StateMachine.callback_update_late, () => vCalls.Add("late2"));

		vFsm.SetState(1);
		vFsm.OnUpdate();
		vFsm.SetState(2);
		Assert.Equal(2, vFsm.GetCurrentState());
		Assert.Equal(2, vFsm.state);
		vFsm.OnUpdate();
		vFsm.OnLateUpdate();

		// update1 runs only before the switch, and unload1 runs before load2.
		Assert.Equal(new[] { "load1", "update1", "unload1", "load2 in 2", "late2" }, vCalls);
	}

	[Fact]
	public void SignalBankKeepsOnlyRegisteredSignalsAndConsumesThemOnce()
	{
		SignalBank<int> vBank = new SignalBank<int>();
		vBank.SetSignal(1);
		vBank.RegisterSignal(1);
		// A signal set before it was registered is not kept.
		Assert.False(vBank.ConsumeSignal(1));

		vBank.SetSignal(1);
		Assert.True(vBank.ConsumeSignal(1));
		Assert.False(vBank.ConsumeSignal(1));

		vBank.SetSignal(1);
		vBank.UnregisterAllSignals();
		vBank.RegisterSignal(1);
		// Unregistering drops the pending signal, so registering again starts empty.
		Assert.False(vBank.ConsumeSignal(1));
	}

	[Fact]
	public void LightnessIsSetKeepingHueAndReadBack()
	{
		Color vColor = new Color(0.8f, 0.4f, 0.2f, 0.5f);
		// Lightness is (max + min) / 2, so (0.8 + 0.2) / 2 = 0.5.
		Assert.Equal(0.5f, vColor.getL(), 4);

		vColor.setL(0.3f);

		Assert.Equal(0.3f, vColor.getL(), 4);
		Assert.Equal(0.5f, vColor.a);
		Assert.True(vColor.r > vColor.g && vColor.g > vColor.b);
		// The hue is kept when this ratio is kept: (0.8 − 0.2) / (0.4 − 0.2) = 3 before setL, and
		// the assertion asks for the same after it.
		Assert.Equal(3f, (vColor.r - vColor.b) / (vColor.g - vColor.b), 3);
	}

	[Fact]
	public void FloatBitsRoundTripThroughTheirHexForm()
	{
		float vValue = 0.7254902f;
		// Formats the float's raw 32-bit pattern as eight hex digits, then parses it back into the
		// same float.
		string vHex = string.Format("{0:X8}", vValue.ToBinUInt32());

		Assert.Equal("3F39B9BA", vHex);
		Assert.Equal(vValue, Convert.ToUInt32(vHex, 16).ToBinSingle());
	}

	[Fact]
	public void FacebookValidationIsHmacSha256UnderTheSharedKey()
	{
		// A fresh world is needed before a component can be added to a new object.
		Player.Reset();
		FacebookAPI vApi = new GameObject("Facebook").AddComponent<FacebookAPI>();
		string vData = "12345678901234567890";

		HMACSHA256 vHmac = new HMACSHA256(Encoding.UTF8.GetBytes(FacebookAPI.s_key));
		// Recomputes the expected value with the standard HMAC-SHA256 keyed by the UTF-8 bytes of
		// FacebookAPI.s_key, as lowercase hex.
		string vExpected = Convert.ToHexString(vHmac.ComputeHash(Encoding.UTF8.GetBytes(vData))).ToLowerInvariant();

		Assert.Equal(vExpected, vApi.CreateValidation(vData));
	}
}
