using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TorvoDor.GameLibrary
{
    /// <summary>
    /// Pooled particle effect. Initialize allocates howManyEffects * maxNumParticles particles, all
    /// queued as free. AddParticles takes from that queue and Update returns expired ones.
    /// Initialize must run before AddParticles or Update, and LoadContent before Draw.
    /// </summary>
    public abstract class ParticleEngine
    {
        #region Protected declarations
        //fields sharable across all the inherited classes
        protected TorvoDorGame game;
        private Texture2D texture;
        private Vector2 origin;
        //fields sharable across all the inherited classes
        protected int minNumParticles;
        /// <summary>
        /// maxNumParticles also sizes the pool per effect in Initialize.
        /// </summary>
        protected int maxNumParticles;

        //each child class can govern their particle effect with this variable.
        //it relates specifically to the smoke effect. bigger number means an effect to something more like gas vanishing rate
        //and smaller number means something like ink. range must be from 0.0 - 1.0
        protected float gravityFactor;

        public Vector2 Direction;
        public string textureFilename;
        protected float minInitialSpeedX;
        protected float maxInitialSpeedX;
        protected float minInitialSpeedY;
        protected float maxInitialSpeedY;
        protected float minAcceleration;
        protected float maxAcceleration;
        protected float minRotationSpeed;
        protected float maxRotationSpeed;
        protected float minLifetime;
        protected float maxLifetime;
        protected float minScale;
        protected float maxScale;
        protected int numParticles;
        #endregion

        public int ParticleCount
        {
            get
            {
                return particles.Count;
            }
        }

        public int FreeParticleCount
        {
            get
            {
                return freeParticles.Count;
            }
        }

        public BlendState blendState;

        private int howManyEffects;
        protected List<Particle> particles;
        protected Queue<Particle> freeParticles;

        /// <summary>
        /// This method gets called when we have to setup our particle engine
        /// </summary>
        /// <param name="game"></param>
        /// <param name="howManyEffects"></param>
        protected ParticleEngine(TorvoDorGame game, int howManyEffects, string textureName)
        {
            // This overload leaves counts, lifetimes and scales at zero, so a derived class must
            // set them before Initialize. With maxNumParticles 0 the pool is empty.
            textureFilename = textureName;
            this.howManyEffects = howManyEffects;
            this.game = game;          
        }

        /// <summary>
        /// This method gets called when we have to setup our particle engine
        /// </summary>
        /// <param name="game"></param>
        /// <param name="howManyEffects"></param>
        /// <param name="minParticles"></param>
        /// <param name="maxParticles"></param>
        /// <param name="minTimeToLive"></param>
        /// <param name="maxTimeToLive"></param>
        /// <param name="minScale"></param>
        /// <param name="maxScale"></param>
        /// <param name="gravityFactor">range: 0.0 - 1.0, here, bigger number means an effect to something more like gas vanishing rate
        /// and smaller number means something like ink. range must be from 0.0 - 1.0</param>
        protected ParticleEngine(TorvoDorGame game, int howManyEffects, string textureName, 
            int minParticles, int maxParticles, float minTimeToLive, float maxTimeToLive, 
            float minScale, float maxScale, float gravityFactor)
        {
            this.gravityFactor = gravityFactor;
            this.minScale = minScale;
            this.maxScale = maxScale;
            minLifetime = minTimeToLive;
            maxLifetime = maxTimeToLive;
            minNumParticles = minParticles;
            maxNumParticles = maxParticles;
            textureFilename = textureName;
            this.howManyEffects = howManyEffects;
            this.game = game;
        }

        /// <summary>
        /// Public variable to track that from where these effects seen on screen are emitting from
        /// </summary>
        public Vector2 Position = Vector2.Zero;
        protected bool setRandomDirection = true;

        /// <summary>
        /// This method gets called when we have to add all the effect particles into the queue of particles, so that we can display them to the screen
        /// </summary>
        /// <param name="position">Where the particle would be around</param>
        public virtual void AddParticles(Vector2 position)
        {
            // A nonzero numParticles gives a fixed burst size. 0 means pick one between
            // minNumParticles and maxNumParticles.
            int num = (numParticles == 0) ? RandomizationHelper.GetRandomNumber(minNumParticles, maxNumParticles) : numParticles;

            // Stops early when the free queue runs out, so a burst may be smaller than num.
            for (int i = 0; (i < num) && (freeParticles.Count > 0); i++)
            {
                Particle p = freeParticles.Dequeue();
                InitializeParticle(p, position);
            }            
        }

        public virtual void Initialize()
        {
            //we can also play around with alpha blending modes here
            blendState = BlendState.Additive;
            
            //in case you are interested, if you want to learn about capacity property and why we are setting it this way
            //please search msdn for List<T>.Capacity Property
            particles = new List<Particle>(howManyEffects * maxNumParticles);
            freeParticles = new Queue<Particle>(howManyEffects * maxNumParticles);
            
            //the "for" loop is giving us the max capacity for managing particles
            for (int i = 0; i < particles.Capacity; i++)
            {
                // The list was created with exactly this capacity, so the loop fills it without
                // growing. For example, 3 effects of up to 20 particles give 60 pooled particles,
                // each also queued as free.
                particles.Add(new Particle());
                freeParticles.Enqueue(particles[i]);
            }
        }

        public virtual void LoadContent()
        {
            // Sets origin, the texture centre that Draw uses as the rotation and scaling pivot.
            // Width and Height are ints, so the halves truncate: a 33-pixel width gives 16.
            texture = game.Content.Load<Texture2D>(textureFilename);

            //find a texture to draw
            origin.X = texture.Width / 2;
            origin.Y = texture.Height / 2;
        }        

        /// <summary>
        /// Steps active particles by the frame's elapsed seconds. Particles that are inactive after
        /// this step are removed from particles, so ParticleCount falls as they expire.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
            //game-time compatable
            float elapsedFrameSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            //initialize continously looping "for" variable
            int i;

            //initialize the particle activity checker
            Particle p;

            //check the free particles and see if they are active
            for (i = particles.Count - 1; i >= 0; i--)
            {
                // Iterates backwards because inactive particles are removed from the list during
                // this loop.
                p = particles[i];

                if (p != null)//check if we capacity exists for this class
                {
                    if (p.IsActive)//check if the current particle is active
                    {
                        //infact once you find out that a particle is no more active, we can remove the particle from the
                        //array. But, all that we need to do is just update the list of particles.
                        p.Update(elapsedFrameSeconds);

                        if (freeParticles != null)
                        {
                            // Enqueues only on the active-to-inactive transition, so each expiring
                            // particle enters the free queue once.
                            if (!p.IsActive)//check if the current particle is still active
                            {                                    
                                //collect used particles 
                                freeParticles.Enqueue(p);
                            }
                        }
                    }
                }
                
                //get rid of the particles not needed anymore
                if (!p.IsActive)
                {
                    particles.Remove(p);
                }
            }
        }

        /// <summary>
        /// Draws through game.SpriteBatch, so it must be called between Begin and End, as
        /// ParticleEngineManager.Draw does.
        /// </summary>
        public virtual void Draw(GameTime gameTime)
        {
            //varialbles we update each time we find a satisfied condition in the "foreach" loop below
            float normalizedLifetime, alpha;
            Color color;
            float scale;

            foreach (Particle p in particles)
            {
                if (p.IsActive)
                {
                    normalizedLifetime = p.ElapsedLifeTime / p.TimeToLive;
                    // A parabola over the particle's life: alpha is 0 at birth and death and 1 at
                    // the midpoint. For example, 0.25 gives 4 * 0.25 * 0.75 = 0.75.
                    alpha = 4.0f * normalizedLifetime * (1.0f - normalizedLifetime);
                    color = new Color(new Vector4(1, 1, 1, alpha));
                    // Grows from 75% to 100% of the particle's Scale over its life. At the
                    // midpoint it is 0.875.
                    scale = p.Scale * (0.75f + 0.25f * normalizedLifetime);

                    //from here on, we use all the rendering statistics that we updated above
                    game.SpriteBatch.Draw(texture, p.Position, null, color,
                        p.Rotation, origin, new Vector2(scale * game.GameScaleVector2.X, scale * game.GameScaleVector2.Y), SpriteEffects.None, 0);
                }
            }  
        }

        /// <summary>
        /// This is a private method that we use everytime we need to add a particle into the array of particles
        /// </summary>
        /// <param name="p">We need a particle instance that's passed to compute the reset of the properties here</param>
        /// <param name="where">This is again to get a positional reference from where to base the particle on</param>
        protected virtual void InitializeParticle(Particle p, Vector2 where)
        {
            //you can play with this property for dynamic set up of the Direction at the start of everypop of a new particle
            if (setRandomDirection)
            {
                // Direction is a shared public field. With setRandomDirection, every new particle
                // overwrites it, so a value set by a caller is lost.
                Direction = RandomizationHelper.GetRandomDirection();
            }

            //set up some random properties of our new particle here
            Vector2 velocity = new Vector2(
                RandomizationHelper.GetRandomNumber(minInitialSpeedX, maxInitialSpeedX),
                RandomizationHelper.GetRandomNumber(minInitialSpeedY, maxInitialSpeedY));

            // Velocity and acceleration are multiplied by Direction component-wise, so a zero
            // Direction component stops motion on that axis.
            float acceleration = RandomizationHelper.GetRandomNumber(minAcceleration, maxAcceleration);
            float lifetime = RandomizationHelper.GetRandomNumber(minLifetime, maxLifetime);
            float scale = RandomizationHelper.GetRandomNumber(minScale, maxScale);
            float rotationSpeed = RandomizationHelper.GetRandomNumber(minRotationSpeed, maxRotationSpeed);

            //isolate size issues in one spot
            p.Initialize(where, velocity * Direction, acceleration * Direction, lifetime, scale, game.GameScaleVector2, rotationSpeed, gravityFactor);
        }
    }
}
