// Stand-in for the Unity 4 engine (UnityEngine): Transform, the audio, light, renderer and particle
// components and the camera, written from what the game's scripts and the host call. Nothing is drawn
// or heard: each of them does its bookkeeping and writes one line to standard output for what it does.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public enum PrimitiveType
    {
        Sphere,
        Capsule,
        Cylinder,
        Cube,
        Plane
    }

    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        [NonSerialized] Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        internal void SetParentRaw(Transform p)
        {
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null)
                p.children.Add(this);
        }

        /// <summary>
        /// Keeps the world position and rotation, as Unity does.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                bool was = gameObject.activeInHierarchy;
                SetParentRaw(value);
                position = p;
                rotation = r;
                if (!was && gameObject.activeInHierarchy && !Engine.building)
                    Engine.Wake(gameObject, true);
            }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = Quaternion.Normalize(parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            return position + rotation * Vector3.Scale(lossyScale, p);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
        }

        public Vector3 InverseTransformDirection(Vector3 d)
        {
            return Quaternion.Inverse(rotation) * d;
        }

        public void LookAt(Vector3 target)
        {
            Vector3 d = target - position;
            if (d != Vector3.zero)
                rotation = Quaternion.LookRotation(d);
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.World)
                rotation = Quaternion.AngleAxis(angle, axis) * rotation;
            else
                localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        }
    }

    public class Material : Object
    {
        internal static readonly Material Default = new Material("Default-Diffuse");

        /// <summary>
        /// The string becomes the material's name in this stub, unlike Unity, whose constructor of
        /// this form compiles the string as shader source.
        /// </summary>
        public Material(string name)
        {
            this.name = name;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
    }

    public class Light : Behaviour
    {
        /// <summary>
        /// A new light's intensity is 0 in this stub, unlike Unity, where it starts at 1.
        /// </summary>
        public float intensity;
    }

    public class ParticleSystem : Component
    {
        public int emitted;

        /// <summary>
        /// Emit only adds to a count in this stub; Unity spawns the particles and simulates them.
        /// </summary>
        public void Emit(int count)
        {
            emitted += count;
        }
    }

    /// <summary>
    /// A clip knows its length from its WAV header; nothing is decoded.
    /// </summary>
    public class AudioClip : Object
    {
        public float length;

        internal static AudioClip FromWav(string name, byte[] wav)
        {
            int channels = BitConverter.ToInt16(wav, 22), rate = BitConverter.ToInt32(wav, 24), bits = BitConverter.ToInt16(wav, 34);
            int pos = 12, size = 0;
            while (pos + 8 <= wav.Length)
            {
                size = BitConverter.ToInt32(wav, pos + 4);
                if (BitConverter.ToInt32(wav, pos) == 0x61746164)
                    break;
                pos += 8 + size;
            }
            return new AudioClip { name = name, length = (float)size / (rate * channels * bits / 8) };
        }
    }

    /// <summary>
    /// Plays a clip for its length in real time, whatever the time scale.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        float remaining;

        public bool isPlaying
        {
            get { return remaining > 0; }
        }

        public void Play()
        {
            if (clip == null)
                return;
            remaining = clip.length;
            Console.WriteLine("Audio: " + name + " plays " + clip.name + " at volume " + volume.ToString("0.##"));
        }

        public void Stop()
        {
            remaining = 0;
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            if (oneShot != null)
                Console.WriteLine("Audio: " + name + " plays " + oneShot.name + " once at volume " + volumeScale.ToString("0.##"));
        }

        internal void Tick(float dt)
        {
            if (remaining > 0)
                remaining -= dt;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        float Tangent
        {
            get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); }
        }

        float Aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        public Ray ScreenPointToRay(Vector3 screen)
        {
            float nx = screen.x / Screen.width * 2 - 1, ny = screen.y / Screen.height * 2 - 1;
            var local = new Vector3(nx * Tangent * Aspect, ny * Tangent, 1);
            return new Ray(transform.position, transform.rotation * local);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float nx = local.x / local.z / Tangent / Aspect, ny = local.y / local.z / Tangent;
            return new Vector3((nx + 1) / 2 * Screen.width, (ny + 1) / 2 * Screen.height, local.z);
        }
    }
}
