/*
 * Holds one particle's motion, spin and lifetime and advances them each frame. Initialize sets the
 * starting values, scales velocity, acceleration, spin and gravity by the game's scale vector, and
 * picks a random starting angle. Update then moves the particle and adds elapsed time until
 * IsActive turns false.
 */
using Microsoft.Xna.Framework;

namespace TorvoDor.GameLibrary
{
    public class Particle
    {
        //for representing a one particle
        private float timeToLive; //in seconds
        private float elapsedLifeTime;
        private float scale;
        private float rotation;
        private float rotationVelocity;
        private float gravityFactor;
        private float gravityFactorChangeUnit;
        private bool useGravityFactor;

        public Vector2 Position;
        public Vector2 Velocity;
        public Vector2 Acceleration;

        public Particle()
        {

        }

        public float TimeToLive
        {
            get 
            {
                return timeToLive;
            }
            set
            {
                timeToLive = value;
            }
        }

        public float ElapsedLifeTime
        {
            get
            {
                return elapsedLifeTime;
            }
            set
            {
                elapsedLifeTime = value;
            }
        }

        public float Scale
        {
            get
            {
                return scale;
            }
            set
            {
                scale = value;
            }
        }

        public float Rotation
        {
            get
            {
                return rotation;
            }
            set
            {
                rotation = value;
            }
        }
        public float RotationVelocity
        {
            get
            {
                return rotationVelocity;
            }
            set
            {
                rotationVelocity = value;
            }
        }

        public bool IsActive
        {
            get
            {
                // A TimeToLive of zero or less makes the particle inactive from the start; with a
                // 2 s lifetime it turns inactive once 2.0 s have elapsed.
                return ElapsedLifeTime < TimeToLive; 
            }
        }

        public void Initialize(Vector2 position, Vector2 velocity, Vector2 acceleration,
            float timeToLive, float uniformScale, Vector2 gameScale, float rotationSpeed, float gravityFactor)
        {
            //set the variables
            Position = position;
            Velocity = velocity * gameScale;
            Acceleration = acceleration * gameScale;
            TimeToLive = timeToLive;
            Scale = uniformScale;
            // Spin uses the average of the two scale axes, e.g. rotationSpeed 2 with scale (1.5,
            // 0.5) gives 2 * 1.0 = 2.
            RotationVelocity = rotationSpeed * ((gameScale.Y + gameScale.X) / 2);
            ElapsedLifeTime = 0;
            
            //the following just varies across the particles
            Rotation = RandomizationHelper.GetRandomNumber(0, MathHelper.TwoPi);

            // Gravity acts only on Y, so it uses the Y scale; e.g. gravityFactor 0.5 at scale Y 2
            // gives 1, with a growth step of 0.14 * 2 = 0.28.
            this.gravityFactor = gravityFactor * gameScale.Y;
            gravityFactorChangeUnit = 0.14f * gameScale.Y;//keep changing the gravity pull factor

            if (this.gravityFactor != 0)
            {
                useGravityFactor = true;
            }            
        }

        public void Update(float elapsedFrameSeconds)
        {
            // Velocity is updated before position, so this frame's acceleration already moves the
            // particle: velocity (10,0), acceleration (0,5) and 0.1 s give velocity (10,0.5) and a
            // step of (1,0.05).
            Velocity += Acceleration * elapsedFrameSeconds;
            Position += Velocity * elapsedFrameSeconds;
            // The gravity offset is added once per call and is not multiplied by elapsed time, so
            // the fall per second follows the number of Update calls; with a factor of 1 and a
            // step of 0.28, Y moves by 1, then 1.28, then 1.56.
            Position.Y += gravityFactor;
            Rotation += RotationVelocity * elapsedFrameSeconds;
            ElapsedLifeTime += elapsedFrameSeconds;

            if (useGravityFactor)
            {
                gravityFactor += gravityFactorChangeUnit;
            }
        }
    }
}
