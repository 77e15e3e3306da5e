/*
 * Draws thick lines and filled discs straight into a Texture2D using only integer steps. DrawLine
 * walks a Bresenham path and stamps a DrawFilledCircle at every step, so the thickness is the disc
 * radius.
 */
using UnityEngine;

public class DrawHelper {
	public static void DrawLine(Texture2D tex, int x0, int y0, int x1, int y1, Color col, int lineThickness) {
		int dy = (int)(y1 - y0);
		int dx = (int)(x1 - x0);
		int stepx, stepy;
		if (dy < 0) { dy = -dy; stepy = -1; } else { stepy = 1; }
		if (dx < 0) { dx = -dx; stepx = -1; } else { stepx = 1; }
		// Doubling both deltas lets the half-step start value below stay an integer.
		dy <<= 1;
		dx <<= 1;
		float fraction = 0;

		DrawFilledCircle(tex, x0, y0, lineThickness, col);

		// Steps along whichever axis changes more, and moves the other axis only when the error
		// term turns non-negative.
		if (dx > dy) {
			fraction = dy - (dx >> 1);
			while (Mathf.Abs(x0 - x1) > 1) {
				if (fraction >= 0) {
					y0 += stepy;
					fraction -= dx;
				}
				x0 += stepx;
				fraction += dy;
				DrawFilledCircle(tex, x0, y0, lineThickness, col);
			}
		} else {
			fraction = dx - (dy >> 1);
			while (Mathf.Abs(y0 - y1) > 1) {
				if (fraction >= 0) {
					x0 += stepx;
					fraction -= dy;
				}
				y0 += stepy;
				fraction += dx;
				DrawFilledCircle(tex, x0, y0, lineThickness, col);
			}
		}
	}

	public static void DrawFilledCircle(Texture2D texture, int x0, int y0, int radius, Color color) {
		var x = radius;
		var y = 0;
		var radiusError = 1 - (radius << 1);
		var yChange = 0;
		var tmpErr = 0;
		// Each pass fills four mirrored horizontal spans; with radius 0 only the centre pixel is
		// set before x drops to -1 and the loop ends.
		while (x >= y) {
			for (var x2 = x0 - x; x2 <= x0 + x; x2++) {
				texture.SetPixel(x2, y0 + y, color);
				texture.SetPixel(x2, y0 - y, color);
			}
			for (var x2 = x0 - y; x2 <= x0 + y; x2++) {
				texture.SetPixel(x2, y0 + x, color);
				texture.SetPixel(x2, y0 - x, color);
			}

			y++;
			tmpErr += yChange;
			yChange += 2;
			if ((tmpErr << 1) + radiusError > 0) {
				x--;
				tmpErr += radiusError;
				radiusError += 2;
			}
		}
	}
}
