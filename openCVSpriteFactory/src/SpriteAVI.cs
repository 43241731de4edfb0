/*
 * Animates a sprite over a background image, one frame per QueryFrame call. Each call restores the
 * background under the old rectangle from the untouched original, lets the delegate move the
 * rectangle, then pastes the next sprite frame through its mask.
 */
using System;
using System.Linq;
using SharperCV;

namespace openCVSpriteFactory
{
    // Delegate (or callback) function. Similar to function pointer
    // sort of thing.

    public class SpriteAVI
    {
        /// <summary>
        /// Moves the rectangle in place through ref, given the first sprite's size and the
        /// background size.
        /// </summary>
        public delegate void Controller(ref CvRect spriteRect, CvSize sizeOfSprite, CvSize sizeOfBackground);
        CvImage[] sprite;

        CvImage current;
        CvImage original;

        CvImage[] spriteMask;

        CvRect spriteRect;

        int cyclicSpriteNum = 0;

        // This is a delegate object
        Controller theController;

        public SpriteAVI(CvImage background, CvImage[] sprite, CvImage[] spriteMask, Controller theController)
        {
            original = background;
            current = background.Copy();
            this.sprite = sprite;
            this.spriteMask = spriteMask;
            this.theController = theController;
            spriteRect = new CvRect(0, 0, sprite[0].Size.width, sprite[0].Size.height);
        }




        void unpasteSprite()
        {
            // Copies the stored background over the old sprite area, erasing it before the
            // rectangle moves.
            current.SetImageROI(spriteRect);
            original.SetImageROI(spriteRect);

            original.Copy(current, null);
        }

        void pasteSpriteToCurrent()
        {
            current.SetImageROI(spriteRect);
            sprite[cyclicSpriteNum].Copy(current, spriteMask[cyclicSpriteNum]);
            current.ResetImageROI();
            cyclicSpriteNum++;

            // With seven sprites the index runs 0 to 6, then back to 0.
            if (cyclicSpriteNum >= sprite.Length)
                cyclicSpriteNum = 0;
        }

        public CvImage QueryFrame()
        {
            // 1) Unpaste sprite from the current image
            unpasteSprite();

            // 2) Callback to specify new position
            theController(ref spriteRect, sprite[0].Size, current.Size);
            
            // 3) Paste sprite to the current image
            pasteSpriteToCurrent();

            // The same image object is returned each call, overwritten by the next.
            return current;
        }
    }

}
