/*
 * Plays the particle effects for a hit using three Particle Playground emitters, addressed by the
 * ParticlesKind values as indices. A hit snaps the emitter object to the Japanese tile, turns all
 * three emitters off, and tweens the object in Y toward the English word over a scaled duration.
 * On arrival, a correct hit emits kBurst and kLights, and the other hits emit kBurstJp. Start
 * records each emitter's configured count, which _emit scales by the combo rate, the visual-level
 * rate and a local rate. Each public method returns at once at the simple visual level.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

using ParticlePlayground;

public class ObjWordParticle : MonoBehaviour
{
	/// <summary>
	/// The values double as indices into _particles and _particleMaxNumList, so the inspector order
	/// of the array must match.
	/// </summary>
	public enum ParticlesKind
	{
		kBurstJp=0,
		kLights=1,
		kBurst=2,
	}

	[SerializeField]
	private PlaygroundParticlesC[] _particles;
	[SerializeField]
	private Ease _moveEase = Ease.InQuad;
	[SerializeField,Header("移動durationの倍率")]
	private float _durationScale = 2.0f;
	[SerializeField,Header("アルファベット正解時のパーティクル数倍率")]
	private float _smallCorrectParticleNumRatio = 0.5f;


	/// <summary>
	/// Filled in Start in enum order; _particles needs at least three entries.
	/// </summary>
	private List<int> _particleMaxNumList = new List<int>();

	//ローカルでの調整
	private float _particleNumRateLocal = 1.0f;


	private Tweener _moveTween = null;



	private void Start()
	{
		PlaygroundParticlesC burstJp = this._particles[0];
		PlaygroundParticlesC lights = this._particles[1];
		PlaygroundParticlesC burst = this._particles[2];

		this._particleMaxNumList.Add( burstJp.particleCount );
		this._particleMaxNumList.Add( lights.particleCount );
		this._particleMaxNumList.Add( burst.particleCount );
	}



	//停止処理
	public void StopAll()
	{
		if( CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel() ){return;}

		for( int i=0;i<this._particles.Length;++i )
		{
			PlaygroundParticlesC playGround = this._particles[i];
			playGround.Emit( false );
		}
	}

	//停止して非アクティブに
	public void DisableAll()
	{
		if( CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel() ){return;}

		StopAll();
		this.gameObject.SetActive( false );
	}

	//アクティブにして停止
	public void EnableAll()
	{
		if( CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel() ){return;}

		this.gameObject.SetActive( true );
		StopAll();
	}



	//発射処理
	private void _shootOut(bool isCorrect,float duration,ObjWordEn wordEn,ObjWordJp wordJp )
	{
		StopAllCoroutines();

		Vector3 startPos = wordJp.gameObject.transform.position;
		Vector3 endPos = wordEn.gameObject.transform.position;

		// The emitter snaps to the tile's world position before the old move is killed.
		this.gameObject.transform.position = startPos;
		// The emitter snaps to the Japanese tile and tweens only in Y toward the English word; a
		// move still running from an earlier hit is killed first, its burst with it.
		this.gameObject.transform.DOKill(false);
		this._moveTween = this.gameObject.transform.DOMoveY( endPos.y, duration ).SetEase( this._moveEase );

		_emit( ParticlesKind.kBurstJp,false );
		_emit( ParticlesKind.kBurst,false );
		_emit( ParticlesKind.kLights,false );

		if( isCorrect )
		{
			this._moveTween.OnComplete( this._moveCompleteCorrect );
		}
		else
		{
			this._moveTween.OnComplete( this._moveCompleteInCorrect );
		}
	}

	//ON/OFF
	private void _emit(ParticlesKind kind,bool isEmit)
	{
		int index = (int)kind;
		PlaygroundParticlesC particle = this._particles[index];
		if( isEmit )
		{
			if( kind == ParticlesKind.kBurstJp )
			{
				// kBurstJp uses its recorded count as it is, while the others scale with combo: a
				// maximum of 200 at a combo rate of 1.5 gives 300.
				particle.particleCount = this._particleMaxNumList[index];
			}
			else
			{
			particle.particleCount = (int)(this._particleMaxNumList[index] * CtrlCombo.GetInstance().GetParticleNumRate() );
		}
		}
		// The visual and local rates then apply: 300 × 0.5 × 0.5 gives 75. When isEmit is false,
		// the current count is multiplied instead of the recorded maximum.
		particle.particleCount = (int)(particle.particleCount * CtrlScreen.GetInstance().VisualLevelParticleCountRate * this._particleNumRateLocal );
		particle.Emit( isEmit );
	}

	//移動完了時正解
	private void _moveCompleteCorrect()
	{
		this._emit( ParticlesKind.kBurst,true );
		this._emit( ParticlesKind.kLights,true );
	}

	//移動完了時不正解
	private void _moveCompleteInCorrect()
	{
		this._emit( ParticlesKind.kBurstJp,true );
	}



	//--------------------------------------------------------

	//正解時
	public void HitCorrect(float duration,ObjWordEn wordEn,ObjWordJp wordJp)
	{
		if( CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel() ){return;}

		bool isCorrect = true;
		this._particleNumRateLocal = 1.0f;
		// A 0.8 s tile move becomes a 1.6 s particle flight at the default scale of 2.
		duration *= this._durationScale;
		this._shootOut( isCorrect,duration,wordEn,wordJp );
	}

	//アルファベット正解時
	public void HitSmallCorrect(float duration,ObjWordEn wordEn,ObjWordJp wordJp)
	{
		if( CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel() ){return;}

		// A small correct hit takes the non-correct arrival, so it emits kBurstJp at half count by
		// default.
		bool isCorrect = false;
		this._particleNumRateLocal = this._smallCorrectParticleNumRatio;
		duration *= this._durationScale;
		this._shootOut( isCorrect,duration,wordEn,wordJp );
	}

	//不正解時
	public void HitInCorrect(float duration,ObjWordEn wordEn,ObjWordJp wordJp)
	{
		if( CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel() ){return;}

		bool isCorrect = false;
		this._particleNumRateLocal = 1.0f;
		duration *= this._durationScale;
		this._shootOut( isCorrect,duration,wordEn,wordJp );
	}

	//不正解時
	public void InCorrect(Vector3 pos)
	{
		if( CtrlScreen.GetInstance().IsSimpleCurrentVisualLevel() ){return;}

		StopAllCoroutines();

		// Bursts kBurstJp in place at the given position, with no move.
		this.gameObject.transform.position = pos;
		// A move still running from a wrong tap is killed, so it neither drags the burst away nor bursts again.
		this.gameObject.transform.DOKill(false);

		_emit( ParticlesKind.kBurstJp,true );
		_emit( ParticlesKind.kBurst,false );
		_emit( ParticlesKind.kLights,false );
	}



}
