using UnityEngine;

/// <summary>
/// Null is 0, the default of any unassigned StateIds. Values follow declaration order, so inserting
/// a member shifts all later ones.
/// </summary>
public enum StateIds {
	Null,
	/* Basic States */
	Any, 			// wildCard
	Idle,			// 立っているだけ
	RandomWalk,		// ランダム歩行
	Chase,			// プレイヤー追跡
	Dead,			// 死亡

	/* Advanced State */
	WalkTo,			// 目的地に向かう
	Attack,			// 攻撃（一応上位クラス）
	AttackFailed,	// 攻撃失敗
	AttackSucceed,	// 攻撃成功
	Eat,			// 食う（ダメージを与える）
	RightBreaking,	// 足を破壊される(右足)
	ExposeNeck,		// うなじをさらす
	Stagger,		// よろめく

	Run,			// エリアCからDまで
	Tutorial,
	CrawlChase,		// CrawlTitanTypeのプレイヤー追跡
	CrawlAttack,	// CrawlTitanTypeの攻撃
	CrawlExposeNeck,// Crawlのうなじ
	CrawlEat,		// Crawlが食う

	FallAttack,
	FallAttackFailed,
	FallAttackSucceed,
	FallEat,
	FemaleKickAttack,
	FemaleSideStep,
	ChaseQuikly,
	FemalePunchAttack,

}
