// Stand-in for the Unity engine, used because the real engine cannot be had here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// A running coroutine. It goes on after the Update phase: `yield return null` waits one frame,
	/// WaitForSeconds waits for game time, a Coroutine waits for it to end, an IEnumerator runs nested.
	/// </summary>
	public sealed class Coroutine : YieldInstruction {
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		int resumeFrame;
		double resumeAt;
		Coroutine waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
			this.owner = owner;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal bool Ready {
			get {
				return !done && Time.frameCount >= resumeFrame && Time.now >= resumeAt - Time.Tolerance
					&& (waitFor == null || waitFor.done);
			}
		}

		/// <summary>Runs to the next yield.</summary>
		internal void Advance() {
			waitFor = null;
			resumeAt = 0;
			while (!done) {
				IEnumerator top = stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Engine.LogException(e);
					done = true;
					return;
				}
				if (done) return; // stopped from inside
				if (!more) {
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object y = top.Current;
				resumeFrame = Time.frameCount + 1;
				if (y is IEnumerator) {
					stack.Push((IEnumerator)y);
					continue;
				}
				if (y is WaitForSeconds) resumeAt = Time.now + ((WaitForSeconds)y).seconds;
				else if (y is Coroutine) waitFor = (Coroutine)y;
				return;
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		sealed class Invocation {
			public MonoBehaviour owner;
			public string methodName;
			public double due;
		}

		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();

		/// <summary>Calls the method (any access) after time seconds of game time.</summary>
		public void Invoke(string methodName, float time) {
			invokes.Add(new Invocation { owner = this, methodName = methodName, due = Time.now + time });
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		/// <summary>Starts the named IEnumerator method, handing it the value when it takes one.</summary>
		public Coroutine StartCoroutine(string methodName, object value) {
			MethodInfo m = Engine.FindMethod(GetType(), methodName);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) {
				Engine.Print("log: Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { value } : null);
			return Begin(routine, methodName);
		}

		Coroutine Begin(IEnumerator routine, string methodName) {
			if (!gameObject.activeInHierarchy) {
				Engine.Print("log: Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine, methodName);
			coroutines.Add(co);
			co.Advance();
			return co;
		}

		/// <summary>Stops every coroutine of this behaviour started by that method name.</summary>
		public void StopCoroutine(string methodName) {
			foreach (Coroutine co in coroutines) {
				if (co.owner == this && co.methodName == methodName) co.done = true;
			}
		}

		internal static void StopCoroutinesOf(MonoBehaviour mb) {
			foreach (Coroutine co in coroutines) if (co.owner == mb) co.done = true;
		}

		internal static void StopAll(MonoBehaviour mb) {
			StopCoroutinesOf(mb);
			invokes.RemoveAll(i => i.owner == mb);
		}

		internal static void RunCoroutinesAndInvokes() {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.Ready && !co.owner.destroyed) co.Advance();
			}
			coroutines.RemoveAll(co => co.done);
			foreach (Invocation inv in invokes.ToArray()) {
				if (Time.now < inv.due - Time.Tolerance || !invokes.Remove(inv) || inv.owner.destroyed) continue;
				MethodInfo m = Engine.FindMethod(inv.owner.GetType(), inv.methodName);
				if (m == null) Engine.Print("log: Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.methodName + " couldn't be called.");
				else Engine.Call(inv.owner, m, null);
			}
		}

		internal static void ResetState() {
			coroutines.Clear();
			invokes.Clear();
		}
	}
}
