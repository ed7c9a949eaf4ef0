using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace TorvoDor.GameLibrary
{
    public class ParticleEngineManager
    {
        //fields sharable across all the inherited classes
        protected TorvoDorGame game;

        protected List<ParticleEngine> particleEngines;
        
        public ParticleEngineManager(TorvoDorGame game)
        {
            if (game == null)
            {
                throw (new ArgumentNullException("game"));
            }

            this.game = game;

            //if needed, you can intialize it with a greater value. List<T> object will take care of adjusting
            //capacities as needed
            particleEngines = new List<ParticleEngine>();
        }

        /// <summary>
        /// Loads the texture before the engine is reached by Update and Draw. Initialize is not
        /// called here, so the engine's pools must already exist.
        /// </summary>
        public virtual void Add(ParticleEngine particleEngine)
        {
            particleEngine.LoadContent();

            //start up the explosion 
            particleEngines.Add(particleEngine);            
        }

        /// <summary>
        /// Walks backwards so that removing index i is safe. Each frame an engine first spawns a
        /// burst at its Position and then steps its particles.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
            //It is tricky remove items from a List<T> object within a "foreach" block.
            //You can have run-time exceptions thrown. In VB.Net, we don't have this
            //limitation. But, in C#, we have to play with indexes in for loops and do
            //this trickery to avoid exceptions in this case
            for (int i = particleEngines.Count - 1; i >= 0; i--)
            {
                //get the specific particle engine
                ParticleEngine particleEngine = particleEngines[i];

                //have to remove this particle engine whose particles are done
                if (particleEngine.ParticleCount <= 0)
                {
                    // An engine whose particle list has emptied is dropped and gets no further
                    // Update or Draw.
                    particleEngines.Remove(particleEngine);
                    continue;
                }

                //add a bunch of new particles into the scene  
                particleEngine.AddParticles(particleEngine.Position);

                //update th particle engine
                particleEngine.Update(gameTime);
            }            
        }

        public virtual void RemoveAll()
        {
            particleEngines.Clear();
        }

        /// <summary>
        /// The device blend state is captured before Begin and restored after End. Drawing outside
        /// the manager is then not left with an engine's blend mode.
        /// </summary>
        public virtual void Draw(GameTime gameTime)
        {
            foreach (ParticleEngine particleEngine in particleEngines)
            {
                //set the render settings
                BlendState initialBlendState = game.GraphicsDevice.BlendState;

                // Each engine gets its own Begin and End so it can use its own blendState.
                game.SpriteBatch.Begin(SpriteSortMode.Immediate, particleEngine.blendState);

                //render the particle
                particleEngine.Draw(gameTime);

                //end the sprite batch
                game.SpriteBatch.End();

                //reset the render settings
                game.GraphicsDevice.BlendState = initialBlendState;
            }
        }                
    }
}
