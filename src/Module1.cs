using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

/// <summary>
/// SquareList nodes chain the empty squares; a walk stops at the node whose square is 0, not at a
/// null next.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 12)]
internal unsafe struct SquareList
{
	[FieldOffset(0)] public int square;
	[FieldOffset(8)] public SquareList* next;
}

/// <summary>
/// Offsets must match the native layout byte for byte. player must be 0 or 1, because n_discs is
/// indexed by player and by player ^ 1.
/// </summary>
[StructLayout(LayoutKind.Explicit)]
internal unsafe struct Board
{
	[FieldOffset(0)] public fixed sbyte square[91];
	[FieldOffset(91)] public sbyte player;
	[FieldOffset(92)] public fixed int n_discs[2];
	[FieldOffset(100)] public int n_empties;
	[FieldOffset(104)] public double n_nodes;
	/// <summary>
	/// hash_code[0] picks the table entry and hash_code[1] is the key compared with the stored
	/// slots.
	/// </summary>
	[FieldOffset(112)] public fixed uint hash_code[2];
	[FieldOffset(132)] public SquareList* empties;
}

/// <summary>
/// flipped holds the n discs the move turns, hash_code what it changes in the board's hash codes
/// (by xor), and link and empty where board_update_move took x out of the chain of empties.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 96)]
internal unsafe struct Move
{
	[FieldOffset(0)] public int x;
	[FieldOffset(4)] public int n;
	[FieldOffset(8)] public fixed uint hash_code[2];
	[FieldOffset(16)] public SquareList** link;
	[FieldOffset(24)] public SquareList* empty;
	[FieldOffset(32)] public fixed sbyte flipped[52];
	[FieldOffset(84)] public int score;
}

[StructLayout(LayoutKind.Explicit, Size = 100)]
internal unsafe struct MoveList
{
	[FieldOffset(0)] public Move move;
	[FieldOffset(96)] public MoveList* next;
}

[StructLayout(LayoutKind.Explicit, Size = 8)]
internal struct Hash
{
	[FieldOffset(0)] public uint key;
	[FieldOffset(4)] public sbyte lower;
	[FieldOffset(5)] public sbyte upper;
	[FieldOffset(6)] public sbyte move;
}

[StructLayout(LayoutKind.Explicit, Size = 16)]
internal struct HashEntry
{
	[FieldOffset(0)] public Hash first;
	[FieldOffset(8)] public Hash second;
}

[StructLayout(LayoutKind.Explicit)]
internal unsafe struct HashTable
{
	[FieldOffset(0)] public HashEntry* hash;
	[FieldOffset(8)] public int size;
}

/// <summary>
/// The C runtime's FILE, only passed on by pointer; nothing reads its members.
/// </summary>
internal struct _iobuf
{
}

internal partial class Module1
{
	/// <summary>
	/// Squares hold the player (0 or 1) whose disc is there, EMPTY, or OFF_SIDE around the board.
	/// </summary>
	const sbyte EMPTY = 2;
	const sbyte OFF_SIDE = 3;
	const int SCORE_MAX = 64;
	const int HASH_SIZE = 1 << 18;

	static readonly int[] direction = { -10, -9, -8, -1, 1, 8, 9, 10 };

	/// <summary>
	/// hash_disc[i, player, x] is what a disc of player on x adds (by xor) to hash_code[i], and
	/// hash_pass[i] what a pass adds. The parts of hash_code[0] stay below HASH_SIZE, a power of two,
	/// so their xor does too.
	/// </summary>
	static readonly uint[,,] hash_disc = new uint[2, 2, 91];
	static readonly uint[] hash_pass = new uint[2];

	static Module1()
	{
		Random random = new Random(1);

		for (int i = 0; i < 2; i++) {
			int limit = i == 0 ? HASH_SIZE : int.MaxValue;
			for (int x = 0; x < 91; x++) {
				hash_disc[i, 0, x] = (uint)random.Next(limit);
				hash_disc[i, 1, x] = (uint)random.Next(limit);
			}
			hash_pass[i] = (uint)random.Next(limit);
		}
	}

	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void Sleep(uint milliseconds);

	[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int fflush(_iobuf* stream);

	[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int putchar(int c);

	[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int clock();

	[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int puts(sbyte* s);

	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int SetThreadPriority(void* thread, int priority);

	[DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* GetCurrentThread();

	[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int toupper(int c);

	[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int fputc(int c, _iobuf* stream);

	[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe int fputs(sbyte* s, _iobuf* stream);

	[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int tolower(int c);

	[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void exit(int code);

	[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void* malloc(uint size);

	[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe void free(void* memory);

	[DllImport("msvcrt.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	public static extern unsafe _iobuf* __iob_func();

	/// <summary>
	/// Clearing the pointer means a repeated call passes null to free, which does nothing.
	/// </summary>
	internal static unsafe void hash_free(HashTable* hash_table)
	{
		free(hash_table->hash);
		hash_table->hash = null;
	}

	/// <summary>
	/// A new board takes the entry's first slot and the board there moves to the second. Bounds
	/// only narrow: score is an upper bound below beta and a lower bound above alpha.
	/// </summary>
	internal static unsafe void hash_update(HashTable* hash_table, Board* board, int alpha, int beta, int score, int move)
	{
		Hash* hash = hash_get(hash_table, board);

		if (hash == null) {
			HashEntry* entry = hash_table->hash + board->hash_code[0];
			entry->second = entry->first;
			hash = &entry->first;
			hash->key = board->hash_code[1];
			hash->lower = -SCORE_MAX;
			hash->upper = SCORE_MAX;
		}
		if (score < beta && score < hash->upper) {
			hash->upper = (sbyte)score;
		}
		if (score > alpha && score > hash->lower) {
			hash->lower = (sbyte)score;
		}
		hash->move = (sbyte)move;
	}

	internal static unsafe Hash* hash_get(HashTable* hash_table, Board* board)
	{
		if (hash_table->size != 0) {
			// hash_code[0] is added to the base without masking, so it must already lie inside the
			// allocated entries. Each entry holds two slots. The result is null when size is 0 or
			// when neither slot's key matches.
			HashEntry* entry = hash_table->hash + board->hash_code[0];
			uint key = board->hash_code[1];
			if (entry->first.key == key) {
				return &entry->first;
			}
			if (entry->second.key == key) {
				return &entry->second;
			}
		}
		return null;
	}

	/// <summary>
	/// Fills move for the side to move playing on the empty square x; returns the number of discs
	/// it flips, 0 when the move is not legal.
	/// </summary>
	internal static unsafe int board_get_move(Board* board, int x, Move* move)
	{
		int player = board->player;

		move->x = x;
		move->n = 0;
		move->hash_code[0] = hash_disc[0, player, x];
		move->hash_code[1] = hash_disc[1, player, x];
		for (int d = 0; d < 8; d++) {
			int y = x + direction[d];
			while (board->square[y] == (player ^ 1)) {
				y += direction[d];
			}
			if (board->square[y] == player) {
				for (y -= direction[d]; y != x; y -= direction[d]) {
					move->flipped[move->n++] = (sbyte)y;
					move->hash_code[0] ^= hash_disc[0, 0, y] ^ hash_disc[0, 1, y];
					move->hash_code[1] ^= hash_disc[1, 0, y] ^ hash_disc[1, 1, y];
				}
			}
		}
		return move->n;
	}

	internal static unsafe int board_check_move(Board* board, int x, int player)
	{
		for (int d = 0; d < 8; d++) {
			int y = x + direction[d];
			while (board->square[y] == (player ^ 1)) {
				y += direction[d];
			}
			if (board->square[y] == player && y != x + direction[d]) {
				return 1;
			}
		}
		return 0;
	}

	internal static unsafe void board_update_move(Board* board, Move* move)
	{
		int player = board->player;

		board->square[move->x] = (sbyte)player;
		for (int i = 0; i < move->n; i++) {
			board->square[move->flipped[i]] = (sbyte)player;
		}
		board->n_discs[player] += move->n + 1;
		board->n_discs[player ^ 1] -= move->n;
		board->n_empties--;
		board->player = (sbyte)(player ^ 1);
		board->hash_code[0] ^= move->hash_code[0];
		board->hash_code[1] ^= move->hash_code[1];
		for (move->link = &board->empties; (*move->link)->square != move->x; move->link = &(*move->link)->next) {
		}
		move->empty = *move->link;
		*move->link = move->empty->next;
	}

	/// <summary>
	/// Moves are taken back in the reverse order of board_update_move, so the links it cut are whole
	/// again.
	/// </summary>
	internal static unsafe void board_restore_move(Board* board, Move* move)
	{
		int player = board->player ^ 1;

		board->square[move->x] = EMPTY;
		for (int i = 0; i < move->n; i++) {
			board->square[move->flipped[i]] = (sbyte)(player ^ 1);
		}
		board->n_discs[player] -= move->n + 1;
		board->n_discs[player ^ 1] += move->n;
		board->n_empties++;
		board->player = (sbyte)player;
		board->hash_code[0] ^= move->hash_code[0];
		board->hash_code[1] ^= move->hash_code[1];
		*move->link = move->empty;
	}

	internal static unsafe void board_pass(Board* board)
	{
		board->player ^= 1;
		board->hash_code[0] ^= hash_pass[0];
		board->hash_code[1] ^= hash_pass[1];
	}

	/// <summary>
	/// movelist[0] is a header that holds no move, and moves fill the slots after it. The buffer
	/// therefore needs one node more than the number of legal moves. With no legal move, the
	/// header's next is null.
	/// </summary>
	internal static unsafe void board_get_movelist(Board* board, MoveList* movelist)
	{
		MoveList* previous = movelist;
		MoveList* move = movelist + 1;

		for (SquareList* empty = board->empties; empty->square != 0; empty = empty->next) {
			if (board_get_move(board, empty->square, &move->move) != 0) {
				previous->next = move;
				previous = move;
				move++;
			}
		}
		previous->next = null;
	}

	internal static unsafe int board_get_mobility(Board* board, int player)
	{
		int mobility = 0;

		for (SquareList* empty = board->empties; empty->square != 0; empty = empty->next) {
			if (board_check_move(board, empty->square, player) != 0) {
				mobility++;
			}
		}
		return mobility;
	}

	/// <summary>
	/// Squares 10, 73, 17 and 80 count once each. Their two listed neighbours count only while that
	/// square is held, so the result runs from 0 to 12.
	/// </summary>
	internal static unsafe int board_get_corner_stability(Board* board, int player)
	{
		sbyte color = (sbyte)player;
		int stability = 0;

		if (board->square[10] == color) {
			stability++;
			if (board->square[11] == color) stability++;
			if (board->square[19] == color) stability++;
		}
		if (board->square[73] == color) {
			stability++;
			if (board->square[74] == color) stability++;
			if (board->square[64] == color) stability++;
		}
		if (board->square[17] == color) {
			stability++;
			if (board->square[16] == color) stability++;
			if (board->square[26] == color) stability++;
		}
		if (board->square[80] == color) {
			stability++;
			if (board->square[79] == color) stability++;
			if (board->square[71] == color) stability++;
		}
		return stability;
	}

	/// <summary>
	/// The node is unlinked before it is relinked, which keeps the chain whole even when the match
	/// is already first. A move not in the list leaves it unchanged.
	/// </summary>
	internal static unsafe void movelist_sort_bestmove(MoveList* movelist, int move)
	{
		MoveList* previous = movelist;

		for (MoveList* iter = movelist->next; iter != null; iter = iter->next) {
			if (iter->move.x == move) {
				previous->next = iter->next;
				iter->next = movelist->next;
				movelist->next = iter;
				return;
			}
			previous = iter;
		}
	}

	/// <summary>
	/// Empty squares are added to the side that is ahead, and a draw stays 0. For example, 30 to 28
	/// with 6 empties gives +8, and 28 to 30 gives -8.
	/// </summary>
	internal static unsafe int board_get_final_score(Board* board)
	{
		int player = board->player;
		int score = board->n_discs[player] - board->n_discs[player ^ 1];

		if (score < 0) {
			score -= board->n_empties;
		}
		else if (score > 0) {
			score += board->n_empties;
		}
		return score;
	}

	/// <summary>
	/// Only exact when no square is empty, because nothing is added for the winner.
	/// </summary>
	internal static unsafe int board_get_final_score_0(Board* board)
	{
		int player = board->player;
		return board->n_discs[player] - board->n_discs[player ^ 1];
	}

	/// <summary>
	/// The one empty square goes to the side to move, else to the opponent, else to the winner.
	/// </summary>
	internal static unsafe int board_get_final_score_1(Board* board)
	{
		Move move;
		int x = board->empties->square;
		int score = board_get_final_score_0(board);

		if (board_get_move(board, x, &move) != 0) {
			return score + 2 * move.n + 1;
		}
		board_pass(board);
		if (board_get_move(board, x, &move) != 0) {
			score -= 2 * move.n + 1;
		}
		else {
			score = -board_get_final_score(board);
		}
		board_pass(board);
		return score;
	}

	/// <summary>
	/// alphabeta_shallow already ends on board_get_final_score_1 at one empty square.
	/// </summary>
	internal static unsafe int board_get_final_score_2(Board* board, int alpha, int beta, int passed)
	{
		return alphabeta_shallow(board, alpha, beta, passed);
	}

	/// <summary>
	/// Exact search without the hash table for 2 or more empties, the moves in the order of the
	/// empties chain. Fail-soft: a score at or below alpha is an upper bound, at or above beta a
	/// lower bound.
	/// </summary>
	internal static unsafe int alphabeta_shallow(Board* board, int alpha, int beta, int passed)
	{
		Move move;
		int bestscore = -SCORE_MAX - 1;
		int score;

		board->n_nodes += 1;
		for (SquareList* empty = board->empties; empty->square != 0 && alpha < beta; empty = empty->next) {
			if (board_get_move(board, empty->square, &move) != 0) {
				board_update_move(board, &move);
				if (board->n_empties == 1) {
					score = -board_get_final_score_1(board);
				}
				else {
					score = -alphabeta_shallow(board, -beta, -alpha, 0);
				}
				board_restore_move(board, &move);
				if (score > bestscore) {
					bestscore = score;
					if (score > alpha) {
						alpha = score;
					}
				}
			}
		}
		if (bestscore > -SCORE_MAX - 1) {
			return bestscore;
		}
		if (passed != 0) {
			return board_get_final_score(board);
		}
		board_pass(board);
		score = -alphabeta_shallow(board, -beta, -alpha, 1);
		board_pass(board);
		return score;
	}

	/// <summary>
	/// Exact search with the hash table for 3 or more empties: the table's move first, then the
	/// fastest moves, the first with the full window and the others with a null window first, as
	/// PVS_root does.
	/// </summary>
	internal static unsafe int PVS_deep(Board* board, HashTable* hash_table, int alpha, int beta, int passed)
	{
		Hash* hash = hash_get(hash_table, board);
		MoveList* movelist = stackalloc MoveList[board->n_empties + 1];
		MoveList* iter;
		int best_alpha = alpha;
		int bestscore = -SCORE_MAX - 1;
		int bestmove = 0;
		int score;

		board->n_nodes += 1;
		if (hash != null) {
			if (hash->upper <= alpha || hash->lower == hash->upper) {
				return hash->upper;
			}
			if (hash->lower >= beta) {
				return hash->lower;
			}
		}
		board_get_movelist(board, movelist);
		if (movelist->next == null) {
			if (passed != 0) {
				return board_get_final_score(board);
			}
			board_pass(board);
			score = -PVS_deep(board, hash_table, -beta, -alpha, 1);
			board_pass(board);
			return score;
		}

		// Fastest first: the fewest replies for the opponent, then the most stable corners.
		for (iter = movelist->next; iter != null; iter = iter->next) {
			board_update_move(board, &iter->move);
			iter->move.score = 16 * board_get_mobility(board, board->player) - board_get_corner_stability(board, board->player ^ 1);
			board_restore_move(board, &iter->move);
		}
		for (MoveList* sorted = movelist; sorted->next != null; sorted = sorted->next) {
			MoveList* best = sorted->next;
			for (iter = best->next; iter != null; iter = iter->next) {
				if (iter->move.score < best->move.score) {
					best = iter;
				}
			}
			movelist_sort_bestmove(sorted, best->move.x);
		}
		if (hash != null) {
			movelist_sort_bestmove(movelist, hash->move);
		}

		for (iter = movelist->next; best_alpha < beta && iter != null; iter = iter->next) {
			board_update_move(board, &iter->move);
			if (board->n_empties < 7) {
				score = -alphabeta_shallow(board, -beta, -best_alpha, 0);
			}
			else if (iter == movelist->next) {
				score = -PVS_deep(board, hash_table, -beta, -best_alpha, 0);
			}
			else {
				score = -PVS_deep(board, hash_table, -best_alpha - 1, -best_alpha, 0);
				if (best_alpha < score && score < beta) {
					score = -PVS_deep(board, hash_table, -beta, -score, 0);
				}
			}
			board_restore_move(board, &iter->move);
			if (score > bestscore) {
				bestscore = score;
				bestmove = iter->move.x;
				if (score > best_alpha) {
					best_alpha = score;
				}
			}
		}
		hash_update(hash_table, board, alpha, beta, bestscore, bestmove);
		return bestscore;
	}

	/// <summary>
	/// movelist must hold at least one move, since the first is read without a null check. Scores
	/// are from the side to move.
	/// </summary>
	internal static unsafe void PVS_root(Board* board, HashTable* hash_table, int alpha, int beta, MoveList* movelist)
	{
		int best_alpha = alpha;
		int score;

		board->n_nodes += 1;

		MoveList* move = movelist->next;
		Move* bestmove = &move->move;

		// The first move gets the full window so that best_alpha holds a real score before the
		// null-window tests start.
		board_update_move(board, &move->move);
		if (board->n_empties == 0) {
			move->move.score = -board_get_final_score_0(board);
		}
		else if (board->n_empties == 1) {
			move->move.score = -board_get_final_score_1(board);
		}
		else if (board->n_empties == 2) {
			move->move.score = -board_get_final_score_2(board, -beta, -alpha, 0);
		}
		else if (board->n_empties < 7) {
			move->move.score = -alphabeta_shallow(board, -beta, -alpha, 0);
		}
		else {
			move->move.score = -PVS_deep(board, hash_table, -beta, -alpha, 0);
		}
		if (move->move.score > alpha) {
			best_alpha = move->move.score;
		}
		board_restore_move(board, &move->move);

		// The loop stops once best_alpha reaches beta, because no later move can change the
		// result.
		for (move = move->next; best_alpha < beta && move != null; move = move->next) {
			board_update_move(board, &move->move);
			if (board->n_empties == 0) {
				move->move.score = -board_get_final_score_0(board);
			}
			else if (board->n_empties == 1) {
				move->move.score = -board_get_final_score_1(board);
			}
			else if (board->n_empties == 2) {
				move->move.score = -board_get_final_score_2(board, -beta, -best_alpha, 0);
			}
			else if (board->n_empties < 7) {
				// A null window only shows whether the move beats best_alpha. A score strictly
				// between best_alpha and beta is a bound, not an exact value, so it is searched
				// again with score as the new lower edge.
				score = -alphabeta_shallow(board, -best_alpha - 1, -best_alpha, 0);
				move->move.score = score;
				if (best_alpha < score && score < beta) {
					move->move.score = -PVS_deep(board, hash_table, -beta, -score, 0);
				}
			}
			else {
				score = -PVS_deep(board, hash_table, -best_alpha - 1, -best_alpha, 0);
				move->move.score = score;
				if (best_alpha < score && score < beta) {
					move->move.score = -PVS_deep(board, hash_table, -beta, -score, 0);
				}
			}
			// This must run before the next board_update_move so that every move starts from the
			// root position.
			board_restore_move(board, &move->move);

			score = move->move.score;
			// The comparison is strictly greater, so on ties the earlier move is kept.
			if (score > bestmove->score) {
				bestmove = &move->move;
				if (score > best_alpha) {
					best_alpha = score;
				}
			}
		}

		// Moving the best move to the front lets a later call on the same list try it first.
		movelist_sort_bestmove(movelist, bestmove->x);
		// The entry is stored with the caller's alpha and beta, not the raised best_alpha.
		hash_update(hash_table, board, alpha, beta, bestmove->score, bestmove->x);
	}

	/// <summary>
	/// Reads the board text (64 squares a1..h1, ..., a8..h8, each X, O or -, then a space and the
	/// side to move) and solves it. Returns the best move's square, 0 when the side to move must
	/// pass and -1 when neither side can move; score gets the final score for the side to move.
	/// </summary>
	internal static unsafe int board_solve(sbyte* text, int* score)
	{
		Board board;
		HashTable hash_table;
		SquareList* empty = stackalloc SquareList[65];
		MoveList* movelist = stackalloc MoveList[65];
		Hash cleared = new Hash { lower = -SCORE_MAX, upper = SCORE_MAX };
		int bestmove = -1;

		board.empties = empty;
		board.n_discs[0] = board.n_discs[1] = 0;
		board.n_empties = 0;
		board.n_nodes = 0;
		board.hash_code[0] = board.hash_code[1] = 0;
		for (int x = 0; x < 91; x++) {
			board.square[x] = OFF_SIDE;
		}
		for (int i = 0; i < 64; i++) {
			int x = 10 + i / 8 * 9 + i % 8;
			int c = toupper(text[i]);
			int player = c == 'X' ? 0 : c == 'O' ? 1 : EMPTY;

			board.square[x] = (sbyte)player;
			if (player == EMPTY) {
				empty->square = x;
				empty->next = empty + 1;
				empty++;
				board.n_empties++;
			}
			else {
				board.n_discs[player]++;
				board.hash_code[0] ^= hash_disc[0, player, x];
				board.hash_code[1] ^= hash_disc[1, player, x];
			}
		}
		empty->square = 0;
		board.player = (sbyte)(toupper(text[65]) == 'X' ? 0 : 1);

		hash_table.size = HASH_SIZE;
		hash_table.hash = (HashEntry*)malloc((uint)(HASH_SIZE * sizeof(HashEntry)));
		for (int i = 0; i < HASH_SIZE; i++) {
			hash_table.hash[i].first = hash_table.hash[i].second = cleared;
		}

		// With no move the side to move passes; with none after the pass either, the game is over.
		for (int passes = 0; passes < 2 && bestmove < 0; passes++) {
			board_get_movelist(&board, movelist);
			if (movelist->next != null) {
				PVS_root(&board, &hash_table, -SCORE_MAX, SCORE_MAX, movelist);
				bestmove = passes == 0 ? movelist->next->move.x : 0;
				*score = passes == 0 ? movelist->next->move.score : -movelist->next->move.score;
			}
			board_pass(&board);
		}
		if (bestmove < 0) {
			*score = board_get_final_score(&board);
		}
		hash_free(&hash_table);
		return bestmove;
	}

	internal static unsafe sbyte* native_string(string text)
	{
		sbyte* native = (sbyte*)malloc((uint)text.Length + 1);

		for (int i = 0; i < text.Length; i++) {
			native[i] = (sbyte)text[i];
		}
		native[text.Length] = 0;
		return native;
	}

	/// <summary>
	/// The best move for the side to move: file letter and rank digit ("h1"), "ps" when it must pass,
	/// "--" when the game is over.
	/// </summary>
	internal static unsafe sbyte* getBestMove(sbyte* text)
	{
		int score;
		int x = board_solve(text, &score);

		if (x > 0) {
			return native_string(((char)('a' + (x - 10) % 9)).ToString() + (char)('1' + (x - 10) / 9));
		}
		return native_string(x == 0 ? "ps" : "--");
	}

	/// <summary>
	/// The final disc difference for the side to move with perfect play, as decimal text.
	/// </summary>
	internal static unsafe sbyte* getBestScorePoint(sbyte* text)
	{
		int score;

		board_solve(text, &score);
		return native_string(score.ToString(CultureInfo.InvariantCulture));
	}
}
