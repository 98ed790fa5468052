/*
 * Drives the player character from the gamepad: the left stick moves it inside fixed bounds, and a
 * fresh A press with the stick tilted launches a roar from a fixed pool. Each launch starts a
 * timed lockout in which input is ignored and the attack frame is shown. Update runs input, then
 * the live roars, then clamping, then the shadow and the animation. For depth sorting, SetNodeList
 * must run before SetSelfNodes: it puts each live roar's node into the shared list and refreshes
 * its posY. SetSelfNodes then reads the layerDepth stored on those nodes.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Kolossus_Roar.ObjectGeneration;
using Kolossus_Roar.Camera;

namespace Kolossus_Roar.Characters
{
    class Player : Sprite
    {
        /// <summary>
        /// Size handed to the shadow as its rectangle.
        /// </summary>
        Rectangle shadowRect = new Rectangle(0, 0, 37, 15);

        Shadow shadow;
        SoundEffect roarSound;
        Texture2D roarTex;

        /// <summary>
        /// Pool of ten reusable roars. A roar counts as free while its alive flag is false. If all
        /// ten are alive, a press still plays the sound but launches nothing.
        /// </summary>
        public Roar[] roar = new Roar[10];
        
        /// <summary>
        /// Spawn offset for a roar, added to the player's X and to the shadow's centre Y, so roars
        /// appear 55 pixels above the shadow centre.
        /// </summary>
        Vector2 roarPosAdj = new Vector2(0, -55);

        int boundryRight, boundryLeft, boundryTop, boundryBottom;
        /// <summary>
        /// attackTimer counts up to attackMilliseconds, a 1000 ms lockout after each roar.
        /// </summary>
        int attackTimer = 0, attackMilliseconds = 1000;

        bool attacking = false, isLeft = false;

        /// <summary>
        /// Sum of the absolute stick components, kept so the roar speed can be normalised.
        /// </summary>
        float thumbLeftComb;

        int millisecondsPerFrameDefault = 300;
        /// <summary>
        /// Animation ranges: idle and attack are each a single frame, and moving cycles from (0,1)
        /// to (1,1).
        /// </summary>
        Point frameSizeDefault = new Point(60, 82),
              sheetSizeDefault = new Point(0, 0),
              startFrameIdle = new Point(0, 0),
              endFrameIdle = new Point(0, 0),
              startFrameMove = new Point(0, 1),
              endFrameMove = new Point(1, 1),
              startFrameAttack = new Point(1, 0),
              endFrameAttack = new Point(1, 0);
        /// <summary>
        /// Pixels moved per update on each axis, regardless of how far the stick is tilted.
        /// </summary>
        Vector2 speed = new Vector2(2, 1);

        public Player(int inpBoundryRight, int inpBoundryLeft, int inpBoundryTop, int inpBoundryBottom, Vector2 inpPos, Texture2D inpShadowTex, SoundEffect inpRoarSound, Texture2D inpRoarTex, Texture2D inpTexImg) : base(inpTexImg)
        {
            // Starts on the idle animation.
            millisecondsPerFrame = millisecondsPerFrameDefault;
            frameSize = frameSizeDefault;
            sheetSize = sheetSizeDefault;
            startFrame = startFrameIdle;
            currentFrame = startFrame;
            endFrame = endFrameIdle;

            boundryRight = inpBoundryRight;
            boundryLeft = inpBoundryLeft;
            boundryTop = inpBoundryTop;
            boundryBottom = inpBoundryBottom;

            position = inpPos;

            // The offset centres the shadow horizontally under the frame and puts its middle on
            // the frame's bottom edge. For example, a 40-pixel-wide texture gives an X offset of
            // 30 - 20 = 10 (integer division).
            shadow = new Shadow(inpShadowTex, new Vector2(position.X, position.Y),  //Shadow's Y position is actually changed in a different method so will be updated there
                                              shadowRect,
                                              new Vector2((frameSize.X / 2) - (inpShadowTex.Width / 2), frameSize.Y - (inpShadowTex.Height / 2)));

            roarSound = inpRoarSound;
            roarTex = inpRoarTex;
            for (int i = 0; i < roar.Length; i++)
            {
                // Every roar shares the shadow texture and the roar texture.
                roar[i] = new Roar(inpShadowTex, roarTex);
            }

            alive = true;

            node = new Sprite.Node(guid);
        }

        /// <summary>
        /// Clears the lockout and every roar and restarts the animation timing. Position is left
        /// unchanged.
        /// </summary>
        public void Reset()
        {
            attackTimer = 0;
            attacking = false;
            for (int i = 0; i < roar.Length; i++)
                roar[i].Reset();
            ResetFramerate();
        }

        public void Update(GameTime gameTime, Camera2D camera, GamePadState state, GamePadState stateOld)
        {
            // Attack runs before Movement. A roar fired this frame therefore still lets the player
            // move this frame, and the attack frame only appears on the next Update.
            if (!attacking)
            {
                Attack(state, stateOld);
                Movement(state);
            }
            else
            {
                // ElapsedGameTime.Milliseconds is only the millisecond part of the TimeSpan, which
                // is enough while frames last under a second. At about 16 ms per frame, the
                // lockout ends after 63 frames.
                attackTimer += gameTime.ElapsedGameTime.Milliseconds;

                if (attackTimer >= attackMilliseconds)
                {
                    attackTimer = 0;
                    attacking = false;
                }

                // Switches to the attack frame only once per lockout, so currentFrame is not reset
                // every update. When the lockout ends, Movement replaces it with the idle or move
                // range on the next update.
                if (startFrame != startFrameAttack)
                {
                    startFrame = startFrameAttack;
                    currentFrame = startFrame;
                    endFrame = endFrameAttack;
                }
            }

            for (int i = 0; i < roar.Length; i++)
            {
                if (roar[i].alive)
                    roar[i].Update(gameTime);
            }

            // Clamping happens before the shadow follows, so the shadow always uses the corrected
            // position.
            PreventOutOfBounds(camera);

            shadow.Update(position);

            UpdateLoop(gameTime);
        }

        void Attack(GamePadState state, GamePadState stateOld)
        {
            // Edge detection: only the frame on which A goes from released to pressed counts.
            if (state.Buttons.A == ButtonState.Pressed && stateOld.Buttons.A == ButtonState.Released)
            {
                // When both stick axes are inside ±0.2, the press does nothing, so a roar always
                // needs a direction. Outside this zone, thumbLeftComb is above 0.2, so the
                // division below never divides by zero.
                if (state.ThumbSticks.Left.Y <= 0.2 &&
                   state.ThumbSticks.Left.Y >= -0.2 &&
                   state.ThumbSticks.Left.X <= 0.2 &&
                   state.ThumbSticks.Left.X >= -0.2)
                {

                }
                else
                {
                    roarSound.Play();

                    for (int i = 0; i < roar.Length; i++)
                    {
                        if (!roar[i].alive)
                        {
                            roar[i].position.X = position.X + roarPosAdj.X;
                            roar[i].position.Y = shadow.CenterY() + roarPosAdj.Y;

                            // Each component is divided by the sum of the absolute values, which
                            // makes |X| + |Y| equal 1 before scaling by speedBase. Example: stick
                            // (0.6, 0.2) gives a sum of 0.8, so speed.X = 0.75·base.X and speed.Y
                            // = -0.25·base.Y. Y is negated because stick-up is positive while
                            // screen Y grows downward.
                            thumbLeftComb = Math.Abs(state.ThumbSticks.Left.Y) +
                                            Math.Abs(state.ThumbSticks.Left.X);

                            if (state.ThumbSticks.Left.Y > 0)
                                roar[i].speed.Y = -(state.ThumbSticks.Left.Y / thumbLeftComb) * roar[i].speedBase.Y;
                            else if (state.ThumbSticks.Left.Y < 0)
                                roar[i].speed.Y = -(state.ThumbSticks.Left.Y / thumbLeftComb) * roar[i].speedBase.Y;
                            else
                                roar[i].speed.Y = 0;

                            if (state.ThumbSticks.Left.X > 0)
                                roar[i].speed.X = (state.ThumbSticks.Left.X / thumbLeftComb) * roar[i].speedBase.X;
                            else if (state.ThumbSticks.Left.X < 0)
                                roar[i].speed.X = (state.ThumbSticks.Left.X / thumbLeftComb) * roar[i].speedBase.X;
                            else
                                roar[i].speed.X = 0;

                            roar[i].alive = true;

                            // One roar per press; the break stops a second free slot from also
                            // launching.
                            attacking = true;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the shared sort list in step with the pool: adds missing nodes for live roars,
        /// updates their posY to the roar's shadow Y, and removes nodes of dead roars. Each Find is
        /// a linear search of the list.
        /// </summary>
        public void SetNodeList(ref LinkedList<Node> inpSortSprites)
        {
            for (int i = 0; i < roar.Length; i++)
            {
                if (roar[i].alive)
                {
                    if (inpSortSprites.Find(roar[i].node) == null)
                        inpSortSprites.AddLast(roar[i].node);
                    inpSortSprites.Find(roar[i].node).Value.posY = roar[i].ShadowPosY();
                }
                else
                {
                    if (inpSortSprites.Find(roar[i].node) != null)
                        inpSortSprites.Remove(roar[i].node);
                }
            }
        }

        /// <summary>
        /// Find returns null for a node that is not in the list, so this throws if a roar became
        /// alive after the last SetNodeList call.
        /// </summary>
        public void SetSelfNodes(ref LinkedList<Node> inpSortSprites)
        {
            for (int i = 0; i < roar.Length; i++)
            {
                if (roar[i].alive)
                {
                    roar[i].layerDepth = inpSortSprites.Find(roar[i].node).Value.layerDepth;
                    roar[i].SetShadowLayerDepth(roar[i].layerDepth);
                }
            }
        }

        public float ShadowPosY()
        {
            return shadow.CenterY();
        }

        public Rectangle ShadowCol()
        {
            return shadow.CollisionsRect();
        }

        /// <summary>
        /// The stick counts as moved at 0.2 or beyond on an axis. Both axes can apply in the same
        /// update, giving diagonal movement of 2 by 1 pixels.
        /// </summary>
        void Movement(GamePadState state)
        {
            if (state.ThumbSticks.Left.Y >= 0.2 || state.ThumbSticks.Left.Y <= -0.2 ||
                state.ThumbSticks.Left.X >= 0.2 || state.ThumbSticks.Left.X <= -0.2)
            {
                if (state.ThumbSticks.Left.Y >= 0.2)
                {
                    position.Y -= speed.Y;

                    if (startFrame != startFrameMove)
                    {
                        startFrame = startFrameMove;
                        currentFrame = startFrame;
                        endFrame = endFrameMove;
                    }
                }
                else if (state.ThumbSticks.Left.Y <= -0.2)
                {
                    position.Y += speed.Y;

                    if (startFrame != startFrameMove)
                    {
                        startFrame = startFrameMove;
                        currentFrame = startFrame;
                        endFrame = endFrameMove;
                    }
                }

                if (state.ThumbSticks.Left.X >= 0.2)
                {
                    position.X += speed.X;

                    if (startFrame != startFrameMove)
                    {
                        startFrame = startFrameMove;
                        currentFrame = startFrame;
                        endFrame = endFrameMove;
                    }

                    // Moving right flips the sprite and moving left clears the flip. Purely
                    // vertical movement keeps the last facing.
                    spriteEffect = SpriteEffects.FlipHorizontally;
                }
                else if (state.ThumbSticks.Left.X <= -0.2)
                {
                    position.X -= speed.X;

                    if (startFrame != startFrameMove)
                    {
                        startFrame = startFrameMove;
                        currentFrame = startFrame;
                        endFrame = endFrameMove;
                    }

                    spriteEffect = SpriteEffects.None;
                }
            }
            else
            {
                // Inside the dead zone the idle frame is restored once.
                if (startFrame != startFrameIdle)
                {
                    startFrame = startFrameIdle;
                    currentFrame = startFrame;
                    endFrame = endFrameIdle;
                }
            }
        }

        /// <summary>
        /// Clamps using the full frame size, so the whole frame stays inside. With boundryRight
        /// 800, the largest X is 740.
        /// </summary>
        void PreventOutOfBounds(Camera2D camera)
        {
            if (position.X < boundryLeft)
                position.X = boundryLeft;
            else if (position.X + frameSize.X > boundryRight)
                position.X = boundryRight - frameSize.X;

            if (position.Y < boundryTop)
                position.Y = boundryTop;
            else if (position.Y + frameSize.Y > boundryBottom)
                position.Y = boundryBottom - frameSize.Y;

            for (int i = 0; i < roar.Length; i++)
            {
                if (roar[i].alive)
                { 
                    // A roar dies once its bottom edge reaches or passes the top boundary. No
                    // other edge is checked here.
                    if (roar[i].position.Y + roar[i].frameSize.Y <= boundryTop)
                        roar[i].alive = false;
                }
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch, Camera2D camera)
        {
            // Puts the shadow's depth a hair below the player's, so the two keep a fixed relative
            // order when sorted by depth.
            shadow.layerDepth = layerDepth - 0.0000001f;
            shadow.Draw(gameTime, spriteBatch, camera);
            for (int i = 0; i < roar.Length; i++)
            {
                if (roar[i].alive)
                    roar[i].Draw(gameTime, spriteBatch, camera);
            }

            base.Draw(gameTime, spriteBatch, camera);
        }
    }
}
