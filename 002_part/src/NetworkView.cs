using UnityEngine;
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

/// <summary>
/// The menus' remote-call helper: RPC runs the named method of the owning script on the peers the
/// mode names. With no remote peers, that is the owner itself for All and for Server (when this
/// side is the server), and no one for Others.
/// </summary>
public class NetworkView {

	MonoBehaviour owner;

	public NetworkView(MonoBehaviour owner) {
		this.owner = owner;
	}

	public void RPC(string methodName, RPCMode mode, params object[] args) {
		if (args == null) {
			args = new object[0];
		}
		switch (mode) {
			case RPCMode.All:
				Invoke(methodName, args);
				break;
			case RPCMode.Server:
				// Globals.initServer marks this side as the server; a client's call would go to
				// the remote server instead.
				if (Globals.isServer) {
					Invoke(methodName, args);
				}
				break;
			default:
				// Others: every peer but this one, and there are none.
				break;
		}
	}

	/// <summary>
	/// Calls the owner's method (public or not) whose parameters accept args.
	/// </summary>
	void Invoke(string methodName, object[] args) {
		MethodInfo[] methods = owner.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		foreach (MethodInfo method in methods) {
			if (method.Name == methodName && Accepts(method.GetParameters(), args)) {
				try {
					method.Invoke(owner, args);
				}
				catch (TargetInvocationException e) {
					// Rethrows the method's own exception rather than the reflection wrapper.
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
				return;
			}
		}
		Debug.Log("RPC " + methodName + " not found on " + owner.GetType().Name);
	}

	static bool Accepts(ParameterInfo[] parameters, object[] args) {
		if (parameters.Length != args.Length) {
			return false;
		}
		for (int i = 0; i < parameters.Length; i++) {
			Type type = parameters[i].ParameterType;
			if (args[i] == null ? type.IsValueType : !type.IsInstanceOfType(args[i])) {
				return false;
			}
		}
		return true;
	}
}
