/*
 * Animates the characters of a TextMeshPro text by editing its mesh data directly. A tap makes
 * each character drift vertically at its own random speed for a fixed number of physics steps, and
 * a fade moves each vertex's alpha up or down at its own random rate. Init must run first: it
 * binds the text component and allocates the per-character speed tables, which the Start methods
 * then fill from the current text info. FixedUpdate advances both effects each step unless paused
 * and pushes the changed vertex and color arrays back to the mesh. The Reset methods undo the
 * movement or snap alpha to a fixed value.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class ObjWordTextMesh : MonoBehaviour
{
    [SerializeField] TextMeshPro _textmeshPro;
    TMP_Text        m_TextComponent;

    [SerializeField] float  _animationMinSpeed  =  -0.2f;
    [SerializeField] float  _animationMaxSpeed  =  0.2f;
    [SerializeField] int    _animationMaxCount  =  30;

    /// <summary>
    /// Capacity of the per-character tables: the speed table holds one entry per character and the
    /// fade table four per character, one per quad vertex, so the text should have at most 40
    /// characters.
    /// </summary>
    const int   _offsetByEachCharacterArraySize =  40;
    /// <summary>
    /// Number of movement steps applied since StartTapMoveAnimation; ResetTapMoveAnimation
    /// multiplies the speeds by it to move the characters back.
    /// </summary>
    int         _animationCount;
    Vector3[]   _speedByEachCharacterArray;
    bool        _animationEnable;

    
    [SerializeField] float  _fadeAnimationMaxSpeed             =  1f / 30f;
    [SerializeField] float  _fadeAnimationMinSpeed             =  1f / 90f;
    [SerializeField] float  _fadeAnimationSlowMaxSpeed         =  1f / 30f;
    [SerializeField] float  _fadeAnimationSlowMinSpeed         =  1f / 90f;

    bool    _fadeAnimationEnable;
    float[] _fadeSpeedByEachVertexArray; // Vector4で4*40でよい( v0だけなら40,4頂点で4倍, )


    Mesh    _mesh;
    public TMP_Text TextComponent
    {
        get
        {
            return m_TextComponent;
        }
    }
    public Mesh Mesh
    {
        get 
        {
            return _mesh;
        }
    }
    /// <summary>
    /// Allocates the speed tables only on the first call, so later calls just rebind the text
    /// component and cache the mesh of its first material.
    /// </summary>
    public void Init( TextMeshPro textmeshPro )
    {
        if( null == _speedByEachCharacterArray )
        {
            _speedByEachCharacterArray = new Vector3[ _offsetByEachCharacterArraySize ];
            _fadeSpeedByEachVertexArray = new float[ _offsetByEachCharacterArraySize * 4 ];
        }

        m_TextComponent = textmeshPro;
        _mesh           = m_TextComponent.textInfo.meshInfo[ 0 ].mesh;
    }

    public void StartTapMoveAnimation()
    {
        if( _animationEnable )
        {
            return; // 開始済み
        }
        _animationEnable            = true;
        _animationCount             = 0;
        // Marking the properties changed and forcing a mesh rebuild refreshes textInfo, so the
        // character count and vertex positions used below match the current text.
        m_TextComponent.havePropertiesChanged 
                                    = true;
        m_TextComponent.ForceMeshUpdate();
        
        // アニメーション用速度設定
        TMP_TextInfo    textInfo    = m_TextComponent.textInfo;
        int             count       = textInfo.characterCount;
        for( int i = 0; i < count; ++i )
        {
            // Each character gets a purely vertical speed drawn from the min/max range; with the
            // defaults -0.2 to 0.2 and 30 steps, a character can end up as much as 6 units from
            // its start.
            _speedByEachCharacterArray[ i ].Set( 0f, Random.Range( _animationMinSpeed, _animationMaxSpeed ), 0f ); 
        }
        // One random character is forced to the maximum speed so that at least one moves clearly;
        // when count is 0 the range yields 0 and entry 0 is set.
        int     chosenCharIndex = Random.Range( 0, count );
        _speedByEachCharacterArray[ chosenCharIndex ].Set( 0f, _animationMaxSpeed, 0f ); 
    }

    // fadeIn : true--alpha 0->255 to, false-- 255 to 0 for.
    public void StartFadeAnimation( bool fadeIn, bool fastFade = false ) // override start...
    {
        // Fade-out starts from each vertex's current alpha, while fade-in first drops every vertex
        // to 0 in the loop below.
        _fadeAnimationEnable             = true;
        TMP_TextInfo    textInfo    = m_TextComponent.textInfo;
        int             count       = textInfo.characterCount;
        for( int i = 0; i < count; ++i )
        {
            int slowCount = 0;
            for( int v = 0; v < 4; ++v )
            {
                float   addSpeed   = Random.Range( _fadeAnimationMinSpeed, _fadeAnimationMaxSpeed);
                if( fastFade ) 
                { 
                    // Fast fade uses a third of full alpha per step: (int)(255/3) = 85, so alpha
                    // goes from 0 to 255 in three steps, or back down in three when negated.
                    addSpeed   = ( 1f / 3f );
                    if( !fadeIn )
                    {
                        addSpeed *= ( -1f );
                    }
                }
                else
                {
                    // Random.Range(0, 3) returns 0, 1 or 2, so each vertex has a two-in-three
                    // chance of taking the slow range, but at most two of a character's four
                    // vertices do.
                    if( 0 < Random.Range( 0, 3 ) && 2 > slowCount )
                    {
                        addSpeed   = Random.Range( _fadeAnimationSlowMinSpeed, _fadeAnimationSlowMaxSpeed );
                        ++slowCount;
                    }
                    if( !fadeIn )
                    {
                        // Fade-out runs at double speed: the default 1/30 gives (int)(-2/30*255) =
                        // -17 alpha per step instead of +8 for fade-in.
                        addSpeed *= ( -2f );
                    }
                }

                _fadeSpeedByEachVertexArray[ i * 4 + v ] = addSpeed;
                if( fadeIn ) // start from 0
                {
                    _setCharacterVertexColorAlpha( i, v, 0 );
                }
                
            }
        }
    }

    // 強制リセット
    public void ResetTapMoveAnimation()
    {
        if( !_animationEnable )
        {
            return;
        }

        TMP_TextInfo    textInfo    = m_TextComponent.textInfo;
        int             count       = textInfo.characterCount;
        for( int i = 0; i < count; ++i )
        {
            // Moves each character back by its speed times the steps taken, e.g. speed 0.1 after
            // 12 steps moves it by -1.2; this restores the layout only if the text is unchanged
            // since the movement started.
            _addCharacterVertexPos( i, _speedByEachCharacterArray[ i ] * ( 0 - _animationCount ) ); 
        }

        _animationEnable = false;
        _animationCount = 0;
        m_TextComponent.UpdateVertexData();
    }
    /// <summary>
    /// Stops any fade and snaps every vertex of every character to the given alpha.
    /// </summary>
    public void ResetFadeAnimation( byte alpha )
    {
        TMP_TextInfo    textInfo    = m_TextComponent.textInfo;
        int             count       = textInfo.characterCount;
        for( int i = 0; i < count; ++i )
        {
            for( int v = 0; v < 4; ++v )
            {
                _setCharacterVertexColorAlpha( i, v, alpha );
            }
        }
        
        {
            _fadeAnimationEnable    = false;
            m_TextComponent.UpdateVertexData();
        }
    }

    void FixedUpdate()
    {
        // Nothing runs until Init has bound a text component, and while the game is paused both
        // effects hold their current step.
        if( null == m_TextComponent ) return;
        if( CtrlPause.GetInstance().Pausing )
        {
            return;
        }

        // Both updates run before the test, so a fade step is never skipped when movement changed,
        // and the mesh is uploaded at most once per step.
        bool chgMove = _updateVertexAnimation();
        bool chgFade = _updateAlphaFadeAnimation();
        if( chgMove || chgFade )
        {
            m_TextComponent.UpdateVertexData();
        }
    }

    bool _updateVertexAnimation()
    {
        if( !_animationEnable )
        {
            return false;
        }
        // Movement stops after _animationMaxCount steps (30 by default), but _animationEnable
        // stays set, so characters rest at their final offset and a new start is ignored until
        // reset.
        if( _animationMaxCount <= _animationCount )
        {
            return false;
        }
        TMP_TextInfo    textInfo    = m_TextComponent.textInfo;
        int             count       = textInfo.characterCount;
        for( int i = 0; i < count; ++i )
        {
            _addCharacterVertexPos( i, _speedByEachCharacterArray[ i ] ); 
        }
        ++_animationCount;
        return true;
    }
    bool _updateAlphaFadeAnimation()
    {
        if( !_fadeAnimationEnable ) return false;

        TMP_TextInfo    textInfo    = m_TextComponent.textInfo;
        int             count       = textInfo.characterCount;
        int  changedCount= 0;
        bool changed = false;
        for( int i = 0; i < count; ++i )
        {
            for( int v = 0; v < 4; ++v )
            {
                // Returns false for invisible characters and for vertices already at the end of
                // their fade direction.
                changed = _addCharacterVertexColorAlpha( i, v , _fadeSpeedByEachVertexArray[ i * 4 + v ] );
                if( changed )
                {
                    ++changedCount;
                }
            }
        }
        
        // The fade turns itself off after a pass that changes no vertex; that final pass still
        // returns true, which causes one extra vertex upload.
        if( 0 == changedCount )
        {
            _fadeAnimationEnable = false;
        }
        return true;
    }

    void _addCharacterVertexPos( int characterIndex, Vector3 addPos )
    {
        TMP_TextInfo    textInfo    = m_TextComponent.textInfo;
        // Invisible characters such as spaces have no quad to move, so they are skipped.
        if( !textInfo.characterInfo[ characterIndex ].isVisible ) return;
        int     vertexIndex         = textInfo.characterInfo[ characterIndex ].vertexIndex;
        int     materialIndex       = textInfo.characterInfo[ characterIndex ].materialReferenceIndex;
        Vector3[] srcVertices       = textInfo.meshInfo[ materialIndex ].vertices;

        // The character's quad is the four consecutive vertices starting at vertexIndex in its
        // material's vertex array.
        srcVertices[ vertexIndex + 0 ] += addPos;
        srcVertices[ vertexIndex + 1 ] += addPos;
        srcVertices[ vertexIndex + 2 ] += addPos;
        srcVertices[ vertexIndex + 3 ] += addPos;
    }
    // 255 max...
    bool _addCharacterVertexColorAlpha( int characterIndex, int vertexLocalIndex, float addAlpha )
    {
        TMP_TextInfo    textInfo    = m_TextComponent.textInfo;
        if( !textInfo.characterInfo[ characterIndex ].isVisible ) return false;
        int     vertexIndex         = textInfo.characterInfo[ characterIndex ].vertexIndex;
        int     materialIndex       = textInfo.characterInfo[ characterIndex ].materialReferenceIndex;
        Color32[] colors            = textInfo.meshInfo[ materialIndex ].colors32;

        // addAlpha is a fraction of full alpha, truncated to whole steps; 1/90 gives (int)2.83 =
        // 2.
        int  alphaStep = (int)( addAlpha * 255f );
        int  current =  colors[ vertexIndex + vertexLocalIndex].a;
        if( 0 < alphaStep && current == 255 ) return false; // 加算で255になるなら、もう加算しない, 加算で0になるなら、もう加算しないということでfalseを返す

        if( 0 > alphaStep && current == 0 ) return false; // 加算で255になるなら、もう加算しない, 加算で0になるなら、もう加算しないということでfalseを返す
        // Clamps to 0..255 and returns true even when clamped: 250 + 8 stores 255 and returns
        // true, and the next positive call returns false.
        current += alphaStep;
        if( 255 < current ) current = 255;
        if( 0 > current ) current = 0;
        colors[vertexIndex + vertexLocalIndex].a = (byte)(current);
        return true;
    }
    // 255 max...
    void _setCharacterVertexColorAlpha( int characterIndex, int vertexLocalIndex, byte alpha )
    {
        TMP_TextInfo    textInfo    = m_TextComponent.textInfo;
        int     vertexIndex         = textInfo.characterInfo[ characterIndex ].vertexIndex;
        int     materialIndex       = textInfo.characterInfo[ characterIndex ].materialReferenceIndex;
        Color32[] colors            = textInfo.meshInfo[ materialIndex ].colors32;

        colors[vertexIndex + vertexLocalIndex].a = alpha;
    }
    
}
