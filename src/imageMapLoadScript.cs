/*
 * Turns a height image and a color image into terrain height and ground color at world positions.
 * Load reads the map settings, replaces any earlier textures and loads both images. For each image
 * that loaded, it works out the pixel window (offset and size) and the world half-size it covers,
 * and it turns the height image into a heights array. Height and Texture map a world x and z into
 * that window. They wrap when repeat is on and return defaults outside the map or when no image
 * loaded.
 */
using UnityEngine;
 
public class imageMapLoadScript : MonoBehaviour
{
    public Color defColor;
    public Color defColorNoImage;
    public bool repeat;
    public bool hasScale = false;
    public int scaleColumn;
    public float pixelSize;
    public float maxHeight;
    public int offsetx;
    public int offsety;
    public int imageMaxWidth;
    public int imageMaxHeight;
    public bool invertHeight;
 
    public Texture2D height;
    public Texture2D color;
    public bool loadedHeight;
    public bool loadedColor;
    public Vector2 halfMapSize;
    public Vector2 mapOffsetHeight;
    public Vector2Int offsetHeight;
    public Vector2Int sizeHeight;
    public Vector2 mapOffsetColor;
    public Vector2Int offsetColor;
    public Vector2Int sizeColor;
    public float[] heights;
    public double defHeight;
    public void Load(string _pathHeight, string _pathColor, gamemodesettingsscript.mapClass _mapc)
    {
 
        // Each option counts as on only when its setting equals 2.
        repeat = _mapc.imageMapRepeat == 2;
        hasScale = _mapc.imageMapHasScale == 2;
        scaleColumn = _mapc.imageMapScaleColumn;
        pixelSize = _mapc.imageMapPixelSize;
        maxHeight = _mapc.imageMapTerrainHeight;
        offsetx = _mapc.imageMapXOffset;
        offsety = _mapc.imageMapYOffset;
        // Limits are stored as the last pixel index and kept at least 1.
        imageMaxWidth = _mapc.imageMapWidth - 1;
        imageMaxHeight = _mapc.imageMapHeight - 1;
        invertHeight = _mapc.imageMapInvertHeight == 2;
        // Default height for places with no data: 0, or maxHeight when inverted, the same value a
        // black pixel gets.
        defHeight = invertHeight ? maxHeight : 0f;
        if (offsetx < 0)
        {
            offsetx = 0;
        }
        if (offsety < 0)
        {
            offsety = 0;
        }
        if (imageMaxWidth < 1)
        {
            imageMaxWidth = 1;
        }
        if (imageMaxHeight < 1)
        {
            imageMaxHeight = 1;
        }
 
        loadedHeight = false;
        loadedColor = false;
        // The textures of an earlier load, and the placeholders that LoadImage replaces, are
        // released.
        Destroy(height);
        Destroy(color);
        height = new Texture2D(2, 2);
        color = new Texture2D(2, 2);
        height.filterMode = FilterMode.Point;
        color.filterMode = FilterMode.Point;
        Texture2D placeholderHeight = height, placeholderColor = color;
 
        // The field takes whatever LoadImage assigns through out; only loadedHeight and
        // loadedColor record success.
        if (pathscript.LoadImage(_pathHeight, out height))
        {
            loadedHeight = true;
        }
        if (pathscript.LoadImage(_pathColor, out color))
        {
            loadedColor = true;
        }
        Destroy(placeholderHeight);
        Destroy(placeholderColor);
 
        if (loadedHeight)
        {
            // Capping at width − 2 leaves at least one pixel of window past the offset.
            offsetHeight.x = Mathf.Min(offsetx, height.width - 2);
            offsetHeight.y = Mathf.Min(offsety, height.height - 2);
            if (offsetHeight.x < 0)
            {
                offsetHeight.x = 0;
            }
            if (offsetHeight.y < 0)
            {
                offsetHeight.y = 0;
            }
            // Example: a 512-pixel image, offset 100 and a limit of 1023 give 411 pixels, so
            // halfMapSize.x is half of 411 × pixelSize.
            sizeHeight.x = Mathf.Min(imageMaxWidth, height.width - 1 - offsetHeight.x);
            sizeHeight.y = Mathf.Min(imageMaxHeight, height.height - 1 - offsetHeight.y);
            halfMapSize.x = sizeHeight.x * pixelSize * 0.5f;
            halfMapSize.y = sizeHeight.y * pixelSize * 0.5f;
 
            // heights covers the whole image row by row, indexed x + y × width, and not only the
            // window.
            heights = new float[height.width * height.height];
            // Each pixel takes the height of its nearest RGB match among the scale column's
            // pixels: row r gives InverseLerp(image height, 0, r) × maxHeight, so row 0 is
            // highest. In an image 101 pixels tall, row 50 gives 51/101 of maxHeight. Pixels of
            // the scale column itself stay 0 before any inversion.
            if (hasScale)
            {
                for (int i = 0; i < height.height; i++)
                {
                    for (int j = 0; j < height.width; j++)
                    {
                        if (j != scaleColumn)
                        {
                            Color nextColor = height.GetPixel(j, i);
                            int closestRow = -1;
                            float minDist = float.MaxValue;
                            for (int w = 0; w < height.height; w++)
                            {
                                Color scaleColor = height.GetPixel(scaleColumn, w);
                                float nextDist = Vector3.Distance(new Vector3(nextColor.r, nextColor.g, nextColor.b), new Vector3(scaleColor.r, scaleColor.g, scaleColor.b));
                                if (nextDist < minDist)
                                {
                                    minDist = nextDist;
                                    closestRow = w;
                                }
                            }
                            heights[j + i * height.width] = Mathf.InverseLerp(height.height, 0, closestRow) * maxHeight;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < height.height; i++)
                {
                    for (int j = 0; j < height.width; j++)
                    {
                        // Grayscale sets height directly, e.g. 0.25 with maxHeight 200 gives 50,
                        // or 150 after inversion.
                        heights[j + i * height.width] = height.GetPixel(j, i).grayscale * maxHeight;
                    }
                }
            }
            if (invertHeight)
            {
                for (int i = 0; i < heights.Length; i++)
                {
                    heights[i] = maxHeight - heights[i];
                }
            }
        }
        if (loadedColor)
        {
            offsetColor.x = Mathf.Min(offsetx, color.width - 2);
            offsetColor.y = Mathf.Min(offsety, color.height - 2);
            if (offsetColor.x < 0)
            {
                offsetColor.x = 0;
            }
            if (offsetColor.y < 0)
            {
                offsetColor.y = 0;
            }
            sizeColor.x = Mathf.Min(imageMaxWidth, color.width - 1 - offsetColor.x);
            sizeColor.y = Mathf.Min(imageMaxHeight, color.height - 1 - offsetColor.y);
            // When both images load, halfMapSize comes from the height window, and Texture uses it
            // too.
            if (!loadedHeight)
            {
                halfMapSize.x = sizeColor.x * pixelSize * 0.5f;
                halfMapSize.y = sizeColor.y * pixelSize * 0.5f;
            }
        }
    }
    /// <summary>
    /// World x and z between −half and +half map linearly onto the pixel window, clamped at its
    /// edges; e.g. offset 100, size 411 and x = 0 give 305.5, truncated to 305.
    /// </summary>
    public Vector2Int Vector3dToVector2Int(Vector3d _gpos, Vector2Int _offset, Vector2Int _size, Vector2 _halfMapSize)
    {
        return new Vector2Int((int)Mathf.Lerp(_offset.x, _offset.x + _size.x, Mathf.InverseLerp(-_halfMapSize.x, _halfMapSize.x, (float)_gpos.x)), (int)Mathf.Lerp(_offset.y, _offset.y + _size.y, Mathf.InverseLerp(-_halfMapSize.y, _halfMapSize.y, (float)_gpos.z)));
    }
    /// <summary>
    /// Interpolates between three samples: the pixel under the point, its x neighbour and its y
    /// neighbour, each taken on the side of the pixel centre where the point lies. The weight is
    /// the distance from the centre, so posX 10.8 picks neighbour 11 and blends 70 % of pixel 10
    /// with 30 % of pixel 11. At exactly 0.5 the neighbour is the pixel itself.
    /// </summary>
    public double SmoothHeight(Vector3d _gpos, Vector2Int _offset, Vector2Int _size, Vector2 _halfMapSize)
    {
        float posX = Mathf.Lerp(_offset.x, _offset.x + _size.x, Mathf.InverseLerp(-_halfMapSize.x, _halfMapSize.x, (float)_gpos.x));
        float posY = Mathf.Lerp(_offset.y, _offset.y + _size.y, Mathf.InverseLerp(-_halfMapSize.y, _halfMapSize.y, (float)_gpos.z));
        int pixelX = (int)posX;
        int pixelY = (int)posY;
        float fracX = posX - pixelX;
        float fracY = posY - pixelY;
        int neighbourX = pixelX + (fracX < 0.5f ? -1 : fracX > 0.5f ? 1 : 0);
        int neighbourY = pixelY + (fracY < 0.5f ? -1 : fracY > 0.5f ? 1 : 0);
        if (neighbourX < 0)
        {
            neighbourX = 0;
        }
        if (neighbourY < 0)
        {
            neighbourY = 0;
        }
        // Neighbours below 0 are clamped, and those past the image edge wrap around.
        neighbourX %= height.width;
        neighbourY %= height.height;
        fracX = Mathf.Abs(fracX - 0.5f);
        fracY = Mathf.Abs(fracY - 0.5f);
        float rowHeight = Mathf.Lerp(heights[pixelX + pixelY * height.width], heights[neighbourX + pixelY * height.width], fracX);
        return Mathf.Lerp(rowHeight, heights[pixelX + neighbourY * height.width], fracY);
    }
    public Color Texture(Vector3d _gpos)
    {
        if (loadedColor)
        {
            if (repeat)
            {
                // With repeat, positions are shifted by whole map widths into range, e.g.
                // half-size 100 turns x = 250 into 50.
                while (_gpos.x < -halfMapSize.x)
                {
                    _gpos.x += halfMapSize.x * 2f;
                }
                while (_gpos.x > halfMapSize.x)
                {
                    _gpos.x -= halfMapSize.x * 2f;
                }
                while (_gpos.z < -halfMapSize.y)
                {
                    _gpos.z += halfMapSize.y * 2f;
                }
                while (_gpos.z > halfMapSize.y)
                {
                    _gpos.z -= halfMapSize.y * 2f;
                }
            }
            else if (_gpos.x < -halfMapSize.x || _gpos.x > halfMapSize.x || _gpos.z < -halfMapSize.y || _gpos.z > halfMapSize.y)
            {
                return defColor;
            }
            Vector2Int pixel = Vector3dToVector2Int(_gpos, offsetColor, sizeColor, halfMapSize);
            return color.GetPixel(pixel.x, pixel.y);
        }
        // Without a color image every position gets defColorNoImage, even outside the map.
        return defColorNoImage;
    }
    /// <summary>
    /// Uses the same wrapping and bounds as Texture, then the smoothed lookup in the height window.
    /// </summary>
    public double Height(Vector3d _gpos)
    {
        if (loadedHeight)
        {
            if (repeat)
            {
                while (_gpos.x < -halfMapSize.x)
                {
                    _gpos.x += halfMapSize.x * 2f;
                }
                while (_gpos.x > halfMapSize.x)
                {
                    _gpos.x -= halfMapSize.x * 2f;
                }
                while (_gpos.z < -halfMapSize.y)
                {
                    _gpos.z += halfMapSize.y * 2f;
                }
                while (_gpos.z > halfMapSize.y)
                {
                    _gpos.z -= halfMapSize.y * 2f;
                }
            }
            else if (_gpos.x < -halfMapSize.x || _gpos.x > halfMapSize.x || _gpos.z < -halfMapSize.y || _gpos.z > halfMapSize.y)
            {
                return defHeight;
            }
            return SmoothHeight(_gpos, offsetHeight, sizeHeight, halfMapSize);
        }
        return defHeight;
    }
}
