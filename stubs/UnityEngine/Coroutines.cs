// Stand-in for what a coroutine can wait on: a frame (null or a number), WaitForSeconds in scaled
// time, WaitForEndOfFrame, another Coroutine, an AsyncOperation, or WWW, which reads a file:// URL
// or a plain path at once.
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, endOfFrame;
        object waitingFor;
        int frame;
        float until;

        internal void Wait(object y)
        {
            waitingFor = y;
            frame = Time.frameCount;
            endOfFrame = y is WaitForEndOfFrame;
            if (y is WaitForSeconds w) until = Time.time + w.seconds;
        }

        internal bool Ready() => waitingFor switch
        {
            WaitForEndOfFrame _ => true,
            WaitForSeconds _ => Time.frameCount > frame && Time.time >= until - 1e-5f,
            Coroutine c => c.done,
            AsyncOperation op => op.isDone,
            CustomYieldInstruction y => Time.frameCount > frame && !y.keepWaiting,
            _ => Time.frameCount > frame,
        };
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public class WWW : CustomYieldInstruction
    {
        public WWW(string url)
        {
            var path = url.StartsWith("file://") ? url.Substring(7) : url;
            bytes = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
        }
        public byte[] bytes { get; }
        public bool isDone => true;
        public override bool keepWaiting => !isDone;
    }
}
