// Stand-in for the Unity engine: ParticleSystem, particles that are emitted, age and die (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
            public float startLifetime { get; set; }
            public float lifetime { get; set; }
            public Color32 color { get; set; }
            public float size { get; set; }
            public float rotation { get; set; }
        }

        readonly List<Particle> particles = new List<Particle>();
        bool playing;
        float emitted;

        public float time { get; set; }
        public bool loop { get; set; }
        public float duration { get; set; }
        public float startLifetime { get; set; }
        public float emissionRate { get; set; }
        public bool playOnAwake { get; set; }

        public ParticleSystem()
        {
            loop = true;
            duration = 5f;
            startLifetime = 5f;
            emissionRate = 10f;
            playOnAwake = true;
        }

        public int particleCount { get { return particles.Count; } }

        public void Play()
        {
            foreach (ParticleSystem ps in Tree())
                ps.playing = true;
        }

        public void Stop()
        {
            foreach (ParticleSystem ps in Tree())
                ps.StopEmitting();
        }

        public void Clear()
        {
            foreach (ParticleSystem ps in Tree())
                ps.particles.Clear();
        }

        public bool IsAlive()
        {
            return IsAlive(true);
        }

        public bool IsAlive(bool withChildren)
        {
            List<ParticleSystem> systems = withChildren ? Tree() : new List<ParticleSystem> { this };
            foreach (ParticleSystem ps in systems)
                if (ps.playing || ps.particles.Count > 0)
                    return true;
            return false;
        }

        public void Emit(int count)
        {
            // Only lifetime is set, so emitted particles sit at the origin with zero size and
            // default colour; Unity's Emit gives them the system's start position, size and
            // colour.
            Particle p = new Particle();
            p.lifetime = startLifetime;
            for (int i = 0; i < count; i++)
                particles.Add(p);
        }

        public void Emit(Particle particle)
        {
            particles.Add(particle);
        }

        List<ParticleSystem> Tree()
        {
            List<GameObject> tree = new List<GameObject>();
            gameObject.CollectTree(tree);
            List<ParticleSystem> systems = new List<ParticleSystem>();
            foreach (GameObject go in tree)
                foreach (Component c in go.components)
                    if (c is ParticleSystem)
                        systems.Add((ParticleSystem)c);
            return systems;
        }

        void StopEmitting()
        {
            playing = false;
            time = 0f;
            emitted = 0f;
        }

        /// <summary>
        /// Particles only age here and never move; Unity also moves them by their velocity each
        /// step.
        /// </summary>
        internal void Simulate(float dt)
        {
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                Particle p = particles[i];
                p.lifetime -= dt;
                if (p.lifetime <= 0f)
                {
                    particles.RemoveAt(i);
                    continue;
                }
                particles[i] = p;
            }
            if (!playing)
                return;
            float span = loop ? dt : Math.Min(dt, duration - time);
            emitted += emissionRate * Math.Max(span, 0f);
            int n = (int)emitted;
            emitted -= n;
            Emit(n);
            time += dt;
            if (time < duration)
                return;
            if (!loop)
                StopEmitting();
            else
                time = duration > 0f ? time % duration : 0f;
        }

        internal override void OnEnabled()
        {
            if (!playOnAwake)
                return;
            time = 0f;
            emitted = 0f;
            playing = true;
        }

        internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
        {
            ParticleSystem s = (ParticleSystem)source;
            loop = s.loop;
            duration = s.duration;
            startLifetime = s.startLifetime;
            emissionRate = s.emissionRate;
            playOnAwake = s.playOnAwake;
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}
