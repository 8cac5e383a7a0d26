// Stand-in for the LANMERIA backend (REST + gateway), its Socket.IO socket, the IGA/NFT service and the IPFS gateway: a game's server, not rebuilt.
'use strict';

const http = require('http');
const crypto = require('crypto');
const zlib = require('zlib');
const { Server } = require('socket.io');

const PORT = Number(process.env.PORT || 3000);
const HOST = '127.0.0.1';
const BASE = `http://${HOST}:${PORT}`;
// MAINTENANCE=on answers 503 (maintenance), MAINTENANCE=down answers 500 (offline); unset is online.
const MAINTENANCE = process.env.MAINTENANCE || '';
const COOKIE = 'connect.sid';
const game = require('./game.json');
const TOKEN = game.tokenName;
const INCREASE_MS = Number(process.env.INCREASE_SECONDS || game.network.increaseSeconds) * 1000;

// ---------------------------------------------------------------- amounts (integer 1/10000 units)
const units = (v) => { const n = Number(String(v ?? '').replace(TOKEN, '').replace(',', '.').trim()); return Number.isFinite(n) ? Math.round(n * 10000) : NaN; };
const plain = (u) => (u / 10000).toFixed(4);
const tok = (u) => `${plain(u)} ${TOKEN}`;
const now = () => new Date().toISOString();
const EPOCH = new Date(0).toISOString();
const newId = () => crypto.randomBytes(12).toString('hex');
const idOf = (s) => crypto.createHash('sha1').update(s).digest('hex').slice(0, 24);

// ---------------------------------------------------------------- state (memory only)
for (const list of [game.achievements, game.highscores, game.products]) for (const x of list) x._id = idOf(game.name + x.alias);
const gameAccount = { account_name: game.account_name, balance: units(game.balance), txs: [] };
const users = new Map();     // username -> user
const sessions = new Map();  // session id -> username
const ipfs = new Map();      // cid -> { data: Buffer, type }
const templates = new Map(); // template_id -> template
const nftAssets = [];        // minted assets (atomicassets-like rows)
const nftDetails = [];       // created NFTs as the NFT service reports them
const gatewayTokens = new Set();
const verifyTokens = new Map(); // token -> username

const hash = (pw, salt) => crypto.scryptSync(String(pw), salt, 32).toString('hex');
const PASSWORD_RE = /^(?=.*\d)(?=.*[a-z])(?=.*[A-Z])\S{6,64}$/;
const USERNAME_RE = /^[a-z0-9.]{4,20}$/;
const EMAIL_RE = /^[^\s@]+@[^\s@]+\.[^\s@]+$/;
const ACCNAME_RE = /^[a-z1-5][a-z1-5.]{10}[a-z1-5]$/;
const byAccount = (acc) => [...users.values()].find((u) => u.account_name === acc);
const byEmail = (email) => [...users.values()].filter((u) => u.email === String(email || '').toLowerCase());
const accountTaken = (acc) => acc === gameAccount.account_name || !!byAccount(acc);

function lite(u) {
  return {
    type: u.type, username: u.username, account_name: u.account_name, display_name: u.display_name,
    imageID: u.imageID, email: u.email, emailVerified: u.emailVerified, darkTheme: u.darkTheme,
    talderenManaged: true, metakeepManaged: false, suspendedTimestamp: EPOCH, suspendedExpiry: EPOCH,
  };
}

// Moves amount (units) between two accounts (a user or the game account) and records it on both sides.
function transfer(from, to, amount, memo) {
  from.balance -= amount; to.balance += amount;
  const txid = crypto.randomBytes(32).toString('hex');
  const tx = { block_time: now(), from: from.account_name, to: to.account_name, amount: tok(amount), memo,
    link: game.chain.explorerURL ? `${game.chain.explorerURL}/transaction/${txid}` : txid };
  for (const side of [from, to]) {
    side.txs.unshift(tx);
    if (side.balances) side.balances.push({ _id: newId(), balance: tok(side.balance), time: now() });
  }
  return tx;
}
// Pays a reward from the game's funds; pays what the game still has, never more.
const payReward = (u, amount, memo) => {
  const paid = Math.max(0, Math.min(amount, gameAccount.balance));
  if (paid > 0) { transfer(gameAccount, u, paid, memo); u.totalRewards += paid; }
  return paid;
};

// ---------------------------------------------------------------- tiny PNG writer + 3x5 font (avatars, captcha, QR stand-in)
const CRC = Array.from({ length: 256 }, (_, n) => { let c = n; for (let k = 0; k < 8; k++) c = c & 1 ? 0xedb88320 ^ (c >>> 1) : c >>> 1; return c >>> 0; });
const crc32 = (b) => { let c = 0xffffffff; for (const x of b) c = CRC[(c ^ x) & 0xff] ^ (c >>> 8); return (c ^ 0xffffffff) >>> 0; };
function png(w, h, rgbAt) {
  const raw = Buffer.alloc((w * 3 + 1) * h);
  for (let y = 0; y < h; y++) for (let x = 0; x < w; x++) { const [r, g, b] = rgbAt(x, y); const o = y * (w * 3 + 1) + 1 + x * 3; raw[o] = r; raw[o + 1] = g; raw[o + 2] = b; }
  const chunk = (type, data) => { const len = Buffer.alloc(4); len.writeUInt32BE(data.length); const td = Buffer.concat([Buffer.from(type), data]); const crc = Buffer.alloc(4); crc.writeUInt32BE(crc32(td)); return Buffer.concat([len, td, crc]); };
  const ihdr = Buffer.alloc(13); ihdr.writeUInt32BE(w, 0); ihdr.writeUInt32BE(h, 4); ihdr[8] = 8; ihdr[9] = 2;
  return Buffer.concat([Buffer.from([137, 80, 78, 71, 13, 10, 26, 10]), chunk('IHDR', ihdr), chunk('IDAT', zlib.deflateSync(raw)), chunk('IEND', Buffer.alloc(0))]);
}
const FONT = Object.fromEntries(('0:75557 1:26227 2:71747 3:71717 4:55711 5:74717 6:74757 7:71111 8:75757 9:75717 A:25755 B:65656 C:34443 D:65556 E:74647 F:74644 G:34553 ' +
  'H:55755 I:72227 J:11152 K:55655 L:44447 M:57755 N:65555 O:25552 P:65644 Q:25563 R:65655 S:34216 T:72222 U:55557 V:55552 W:55775 X:55255 Y:55222 Z:71247 .:00002 -:00700 _:00007').split(' ').map((g) => g.split(':')));
const colorOf = (s) => { const d = crypto.createHash('md5').update(s).digest(); return [d[0], d[1], d[2]]; };
// Renders text (upper-cased) scaled to fit w x h; noise > 0 sprinkles pixels (captcha).
function textPng(text, w, h, bg, fg, noise = 0) {
  const chars = String(text).toUpperCase().split('');
  const s = Math.max(1, Math.floor(Math.min(w / (chars.length * 4 + 1), h / 7)));
  const ox = Math.floor((w - (chars.length * 4 - 1) * s) / 2), oy = Math.floor((h - 5 * s) / 2);
  const rnd = crypto.randomBytes(w * h);
  return png(w, h, (x, y) => {
    const cx = Math.floor((x - ox) / s), cy = Math.floor((y - oy) / s), i = Math.floor(cx / 4), col = cx % 4;
    const on = x >= ox && y >= oy && cy < 5 && i < chars.length && col < 3 && ((Number((FONT[chars[i]] || '00000')[cy]) >> (2 - col)) & 1);
    if (noise && rnd[y * w + x] < noise) return on ? bg : fg;
    return on ? fg : bg;
  });
}
const clampSize = (v, d) => Math.min(1024, Math.max(16, Number(v) || d));
const imagePng = (id, w = 128, h = 128) => textPng(String(id).replace(/[^A-Za-z0-9]/g, '').slice(0, 2) || '?', w, h, colorOf(String(id)), [255, 255, 255]);

// ---------------------------------------------------------------- IPFS store: CIDv1, raw codec, sha2-256, base32
function cidOf(buf) {
  const bytes = Buffer.concat([Buffer.from([0x01, 0x55, 0x12, 0x20]), crypto.createHash('sha256').update(buf).digest()]);
  let bits = 0, val = 0, out = 'b';
  for (const byte of bytes) { val = (val << 8) | byte; bits += 8; while (bits >= 5) { out += 'abcdefghijklmnopqrstuvwxyz234567'[(val >>> (bits - 5)) & 31]; bits -= 5; } }
  if (bits > 0) out += 'abcdefghijklmnopqrstuvwxyz234567'[(val << (5 - bits)) & 31];
  return out;
}
const ipfsAdd = (data, type) => { const cid = cidOf(data); ipfs.set(cid, { data, type: type || 'application/octet-stream' }); return cid; };

// ---------------------------------------------------------------- envelope helpers
const ok = (data = null) => ({ body: { success: true, errorMessage: '', data } });
const fail = (errorMessage, status = 200) => ({ status, body: { success: false, errorMessage, data: null } });
const raw = (body, type, status = 200) => ({ raw: true, status, type, body });
const jsonRaw = (obj, status = 200) => raw(JSON.stringify(obj), 'application/json', status);
const needGame = (appID) => (appID && appID !== game.appID ? `Game with appID '${appID}' not found` : null);
const needGameName = (name) => (name && name.toLowerCase() !== game.name.toLowerCase() ? `Game '${name}' not found` : null);
const ach = (alias) => game.achievements.find((a) => a.alias === alias);
const hsc = (alias) => game.highscores.find((h) => h.alias === alias);

function newSession(ctx, u) {
  const sid = crypto.randomBytes(24).toString('hex');
  sessions.set(sid, u.username);
  ctx.cookies.push(`${COOKIE}=${sid}; Path=/; HttpOnly; SameSite=Lax`);
  return sid;
}
function mail(u, subject, text) { console.log(`[mail to ${u.email}] ${subject}: ${text}`); }
function verificationLink(u) {
  const t = crypto.randomBytes(16).toString('hex'); verifyTokens.set(t, u.username);
  mail(u, 'Confirm your account', `${BASE}/api/auth/verification/confirm?token=${t}`);
}

// ---------------------------------------------------------------- handlers
function register(ctx) {
  const b = ctx.body;
  const username = String(b.username || '').toLowerCase(), email = String(b.email || '').toLowerCase();
  let acc = String(b.account_name || b.accountName || b.accname || '').toLowerCase();
  if (!USERNAME_RE.test(username)) return fail('Username must have 4 to 20 letters, digits or dots');
  if (!PASSWORD_RE.test(String(b.password || ''))) return fail('Password must have upper, lower, number, 6-64 chars, no spaces');
  if (!EMAIL_RE.test(email)) return fail('Invalid email');
  if (users.has(username)) return fail('Username already in use');
  if (byEmail(email).length) return fail('Email already in use');
  if (acc && !ACCNAME_RE.test(acc)) return fail('Invalid account name');
  if (acc && accountTaken(acc)) return fail('Account name already in use');
  if (!acc) acc = randomAccountName(username);
  const salt = crypto.randomBytes(16).toString('hex');
  const u = {
    username, email, account_name: acc, display_name: String(b.display_name || b.displayName || ''), type: b.type === 'gamedev' ? 'gamedev' : 'user',
    salt, password: hash(b.password, salt), imageID: Object.values(game.avatars)[0][0], darkTheme: false, emailVerified: false,
    referral: String(b.referral || b.referralUsername || ''), created: now(),
    balance: 0, pending: 0, totalRewards: 0, txs: [], balances: [], increases: [], increaseCount: 0,
    achievements: {}, highscores: {}, reviews: {}, bugreports: [], importedAssets: {}, cachedData: null,
    needsCaptcha: false, captcha: null, activeSession: null,
  };
  users.set(username, u);
  verificationLink(u);
  newSession(ctx, u);
  return ok(lite(u));
}

function login(ctx) {
  const name = String(ctx.body.username || ctx.body.email || '').toLowerCase();
  const u = users.get(name) || byEmail(name)[0];
  if (!u || hash(ctx.body.password || '', u.salt) !== u.password) return fail('Wrong username or password');
  newSession(ctx, u);
  return ok(lite(u));
}

function logout(ctx) {
  sessions.delete(ctx.sid);
  ctx.cookies.push(`${COOKIE}=; Path=/; Max-Age=0; HttpOnly`);
  for (const s of io.sockets.sockets.values()) if (s.data.sid === ctx.sid) s.disconnect(true);
  return ok('Logged out');
}

function changeProfile(ctx) {
  const u = ctx.user, b = ctx.body;
  const checkPw = () => hash(b.password || '', u.salt) === u.password;
  if (b.email) {
    const email = String(b.email).toLowerCase();
    if (!checkPw()) return fail('Wrong password');
    if (!EMAIL_RE.test(email)) return fail('Invalid email');
    if (byEmail(email).some((x) => x !== u)) return fail('Email already in use');
    if (email !== u.email) { u.email = email; u.emailVerified = false; verificationLink(u); }
  }
  if (b.displayName !== undefined && b.displayName !== null) {
    if (!checkPw()) return fail('Wrong password');
    if (!displayNameFree(b.displayName, u)) return fail('Display name not available');
    u.display_name = String(b.displayName);
  }
  if (b.imageID) {
    if (!allAvatars().includes(b.imageID)) return fail('Image not found');
    u.imageID = b.imageID;
  }
  if (typeof b.darkTheme === 'boolean') u.darkTheme = b.darkTheme;
  return ok('Profile updated');
}
const allAvatars = () => Object.values(game.avatars).flat();
const displayNameFree = (name, self) => /^\S.{2,19}$/.test(String(name)) && ![...users.values()].some((x) => x !== self && (x.display_name || '').toLowerCase() === String(name).toLowerCase());

function changePassword(ctx) {
  const u = ctx.user;
  if (hash(ctx.body.password || '', u.salt) !== u.password) return fail('Wrong password');
  if (!PASSWORD_RE.test(String(ctx.body.newPassword || ''))) return fail('Password must have upper, lower, number, 6-64 chars, no spaces');
  u.password = hash(ctx.body.newPassword, u.salt);
  return ok('Password changed');
}

function randomAccountName(seed) {
  const valid = String(seed || '').toLowerCase().replace(/[^a-z1-5]/g, '').slice(0, 8);
  for (;;) {
    let name = valid;
    while (name.length < 12) name += 'abcdefghijklmnopqrstuvwxyz12345'[crypto.randomInt(31)];
    if (!accountTaken(name)) return name;
  }
}

function captchaGet(ctx) {
  const u = ctx.user, c = game.captcha;
  const w = clampSize(ctx.query.width, 800), h = clampSize(ctx.query.height, 267);
  const text = Array.from({ length: c.length }, () => 'ACDEFHJKLMNPRTUVWXY3479'[crypto.randomInt(23)]).join('');
  const created = new Date();
  u.captcha = { text, attempts: 0, expires: new Date(created.getTime() + c.expiresSeconds * 1000) };
  return ok({ captcha: textPng(text, w, h, [240, 240, 240], [40, 40, 40], 18).toString('base64'), width: w, height: h,
    created: created.toISOString(), expires: u.captcha.expires.toISOString(), maxAttempts: c.maxAttempts, currentAttempts: 0 });
}
function captchaPost(ctx) {
  const u = ctx.user, c = u.captcha, max = game.captcha.maxAttempts;
  if (!c || c.expires < new Date()) return fail('No captcha requested or captcha expired');
  if (c.attempts >= max) return fail('Too many attempts, request a new captcha');
  c.attempts++;
  const attempts = { maxAttempts: max, currentAttempts: c.attempts };
  if (String(ctx.body.guess || '').toUpperCase() !== c.text) return { body: { success: false, errorMessage: 'Wrong captcha', data: attempts } };
  u.captcha = null; u.needsCaptcha = false;
  return ok(attempts);
}

function rewardAchievement(ctx) {
  const u = ctx.user, b = ctx.body, a = ach(b.alias);
  const err = needGame(b.appID); if (err) return fail(err);
  if (!b.encryptedPayload) return fail('Missing encrypted payload');
  if (!a) return fail(`Achievement '${b.alias}' not found`);
  const mine = u.achievements[a.alias];
  if (mine && !a.repeatable) return fail('Already earned that achievement');
  const paid = payReward(u, units(a.reward), `Achievement: ${a.name}`);
  u.achievements[a.alias] = { counter: (mine ? mine.counter : 0) + 1, lastEarned: now(), reward: (mine ? mine.reward : 0) + paid };
  return ok(plain(paid));
}

function submitHighscore(ctx) {
  const u = ctx.user, b = ctx.body;
  const err = needGame(b.appID); if (err) return fail(err);
  if (!b.encryptedPayload) return fail('Missing encrypted payload');
  const list = Array.isArray(b.highscores) ? b.highscores : [];
  const unknown = list.filter((s) => !hsc(s.alias)).map((s) => s.alias);
  if (!list.length || unknown.length) return fail(unknown.length ? `Highscore not found: ${unknown.join(', ')}` : 'No highscores sent');
  if (list.some((s) => !Number.isInteger(Number(s.score)) || Number(s.score) < 0)) return fail('Invalid score');
  let paid = 0;
  for (const s of list) {
    const h = hsc(s.alias), score = Number(s.score);
    const mine = u.highscores[h.alias] || (u.highscores[h.alias] = { highestValue: 0, reward: 0, lastEarned: EPOCH, submitted: false });
    const next = h.incremental ? mine.highestValue + score : Math.max(mine.highestValue, score);
    if (next > mine.highestValue || (!mine.submitted && score >= 0)) {
      const reward = next > mine.highestValue ? payReward(u, Math.min(Math.round(score * h.coefficient * 10000), units(h.pot)), `Highscore: ${h.name}`) : 0;
      mine.highestValue = next; mine.reward += reward; mine.lastEarned = now(); paid += reward;
    }
    mine.submitted = true;
  }
  return ok(plain(paid));
}

function leaderboard(alias) {
  return [...users.values()].filter((u) => u.highscores[alias] && u.highscores[alias].submitted)
    .map((u) => ({ username: u.username, display_name: u.display_name || u.username, score: u.highscores[alias].highestValue }))
    .sort((a, b) => b.score - a.score).slice(0, 100);
}

function bugReport(ctx) {
  const u = ctx.user, b = ctx.body, bs = game.bugSpotting;
  const err = needGame(b.appID); if (err) return fail(err);
  if (!bs.active) return fail('Bug reporting is not enabled for this game');
  if (!b.encryptedPayload) return fail('Missing encrypted payload');
  if (!b.title || !b.description) return fail('Title and description are required');
  if (!bs.categories.includes(b.category)) return fail(`Unknown category '${b.category}'`);
  const file = ctx.files[0];
  if (!file || !file.data.length) return fail('The bug report needs an image');
  const report = { _id: newId(), game: game.name, gameVersion: String(b.gameVersion || ''), title: String(b.title), description: String(b.description),
    category: b.category, imageID: ipfsAdd(file.data, file.type), minReward: bs.minReward, maxReward: bs.maxReward, reportTimestamp: now(),
    closed: false, accepted: false, closedTimestamp: EPOCH, gamedevFeedback: '', reward: 0 };
  u.bugreports.push(report);
  return ok(report._id);
}

function whois(ctx) {
  const name = String(ctx.query.username || '').toLowerCase(), acc = String(ctx.query.account_name || '').toLowerCase();
  if ((acc && acc === game.account_name) || (name && name === game.name.toLowerCase()))
    return ok({ type: 'game', username: game.name, display_name: game.display_name, email: '', account_name: game.account_name, imageID: '' });
  const u = (name && users.get(name)) || (acc && byAccount(acc));
  if (!u) return fail('User not found');
  return ok({ type: u.type, username: u.username, display_name: u.display_name, email: ctx.user === u ? u.email : '', account_name: u.account_name, imageID: u.imageID });
}

function send(ctx) {
  const u = ctx.user, b = ctx.body, amount = units(b.amount);
  if (b.from && b.from !== u.account_name) return fail('You can only send from your own account');
  const to = String(b.to || '');
  if (to === u.account_name) return fail("You can't send TALDEREN to yourself");
  if (!(amount > 0)) return fail('Invalid amount');
  const target = to === gameAccount.account_name ? gameAccount : byAccount(to);
  if (!target) return fail(`Account '${to}' not found`);
  if (u.balance < amount) return fail('Insufficient balance');
  transfer(u, target, amount, String(b.memo || ''));
  if (target.username) io.to(`user:${target.username}`).emit('push_notification',
    { type: 4, title: 'TALDEREN Received', subtitle: `You received ${plain(amount)} ${TOKEN} from ${u.account_name}`, duration: 3 });
  return ok(plain(amount));
}

function grab(ctx) {
  const u = ctx.user;
  if (!u.emailVerified) return fail('Verify your email to grab the pending reward');
  if (u.pending <= 0) return fail('There is no pending reward to grab');
  const net = { account_name: game.chain.tokenContract, balance: u.pending, txs: [] };
  transfer(net, u, u.pending, `Game network reward: ${game.name}`);
  u.increases.unshift({ block_time: now() });
  u.pending = 0;
  return ok('Pending reward grabbed');
}

function importedIgas(ctx) {
  const u = ctx.user, b = ctx.body;
  if (ctx.method === 'GET') {
    if (!ctx.query.AppName && !ctx.query.appname) return ok(u.cachedData);
    const name = ctx.query.AppName || ctx.query.appname;
    return ok(u.importedAssets[name] || { game: name, assetsIds: [], timestamp: 0 });
  }
  if (b.CachedData !== undefined) { u.cachedData = b.CachedData ? String(b.CachedData) : null; return ok(null); }
  if (!b.AppName || !Array.isArray(b.ImportedAssets)) return fail('AppName and ImportedAssets are required');
  u.importedAssets[b.AppName] = { game: b.AppName, assetsIds: b.ImportedAssets.map(Number), timestamp: Number(b.LastUpdateTime) || 0 };
  return ok(u.importedAssets[b.AppName]);
}

function avatarById(ctx) {
  const q = ctx.query;
  const id = q.imageID || q.imageId || q.imageid || q.id || Object.keys(q).find((k) => !q[k] || q[k] === 'GET') || ctx.body.imageID;
  if (!id || !allAvatars().includes(id)) return raw('Image not found', 'text/plain', 404);
  return raw(imagePng(id), 'image/png');
}

// NFT service: create a user NFT (asset file + thumbnail), stored on the gateway and minted to its owner.
function createNft(ctx) {
  const b = ctx.body;
  const token = String(ctx.req.headers.authorization || b.authToken || b.token || '').trim();
  if (!token) return jsonRaw({ error: 'Missing authorization token' }, 401);
  const owner = users.get(String(b.username || b.owner || b.accountName || '').toLowerCase());
  if (!owner) return jsonRaw({ error: 'Unknown owner' }, 404);
  const file = (n) => { const f = ctx.files.find((x) => n.includes(x.name)), k = n.find((x) => b[x]); return f || (k ? { data: Buffer.from(String(b[k]), 'base64'), type: '' } : null); };
  const asset = file(['asset', 'file', 'assetBytes']), thumb = file(['thumbnail', 'image', 'thumb']);
  if (!b.name || !asset || !asset.data.length) return jsonRaw({ error: 'name and asset file are required' }, 400);
  const fileCid = ipfsAdd(asset.data, 'application/json'), imageCid = thumb && thumb.data.length ? ipfsAdd(thumb.data, 'image/png') : '';
  const maxSupply = Math.max(1, Number(b.maxSupply || b.copies || 1) | 0);
  const immutable = { Name: String(b.name), AssetType: String(b.assetType || b.type || ''), FileCID: fileCid, ImageCID: imageCid,
    CustomData: { version: String(b.version || ''), creator: owner.username } };
  const templateId = templates.size + 1;
  templates.set(templateId, { template_id: templateId, transferable: 1, burnable: 1, max_supply: maxSupply, issued_supply: 1, immutable_data: JSON.stringify(immutable) });
  const assetId = String(1099511627776 + nftAssets.length);
  nftAssets.push({ owner: owner.username, asset_id: assetId, collection_name: game.name.toLowerCase(), template_id: templateId, ram_payer: game.account_name,
    backed_tokens: [], immutable_data: JSON.stringify(immutable), mutable_data: '{}' });
  const detail = { Id: newId(), Cid: fileCid, TemplateId: templateId, MintTransactionId: crypto.randomBytes(32).toString('hex'), Owner: owner.username,
    Name: immutable.Name, AssetType: immutable.AssetType, MaxSupply: maxSupply, ImageId: imageCid, ImageCid: imageCid, CustomData: immutable.CustomData };
  nftDetails.push(detail);
  return jsonRaw(detail, 201);
}

function ipfsApiAdd(ctx) {
  const f = ctx.files[0];
  if (!f) return jsonRaw({ Message: 'no file given' }, 400);
  const cid = ipfsAdd(f.data, f.type);
  return jsonRaw({ Name: f.filename || cid, Hash: cid, Size: String(f.data.length) });
}

// ---------------------------------------------------------------- route table: 'METHOD path' -> [auth?, handler]
const A = true, P = false;
const R = {
  'GET ': [P, () => (MAINTENANCE ? fail('Service in maintenance', MAINTENANCE === 'down' ? 500 : 503) : ok('LANMERIA backend stand-in'))],
  'GET maintenance': [P, () => raw(MAINTENANCE || 'online', 'text/plain', MAINTENANCE === 'down' ? 500 : MAINTENANCE ? 503 : 200)],
  'GET api/currentsdkversion': [P, () => ok(game.sdkVersion)],
  // auth
  'POST auth/register': [P, register],
  'POST auth/login': [P, login],
  'POST auth/login/selfsigned': [P, () => fail('Wallet-signed login is not available: this stand-in does not verify wallet signatures')],
  'POST auth/logout': [A, logout],
  'POST auth/changepassword': [A, changePassword],
  'GET auth/captcha': [A, captchaGet],
  'POST auth/captcha': [A, captchaPost],
  'POST auth/recover/forgotpassword': [P, (ctx) => {
    const u = users.get(String(ctx.body.username || '').toLowerCase());
    if (!u) return fail('No account with that username');
    const pw = `Tmp${crypto.randomBytes(6).toString('hex')}1`; u.password = hash(pw, u.salt);
    mail(u, 'Your new password', pw); return ok('An email with the new password was sent');
  }],
  'POST auth/recover/forgotusername': [P, (ctx) => {
    const found = byEmail(ctx.body.email);
    if (!found.length) return fail('');
    mail(found[0], 'Your usernames', found.map((u) => u.username).join(', ')); return ok('An email with your username was sent');
  }],
  'POST auth/verification/resend': [A, (ctx) => (ctx.user.emailVerified ? fail('Email already verified') : (verificationLink(ctx.user), ok('Verification email sent')))],
  'GET auth/verification/confirm': [P, (ctx) => {
    const u = users.get(verifyTokens.get(String(ctx.query.token)));
    if (!u) return fail('Invalid verification token');
    verifyTokens.delete(String(ctx.query.token)); u.emailVerified = true; return ok('Email verified');
  }],
  // profile
  'GET profile/current_user_lite': [A, (ctx) => ok(lite(ctx.user))],
  'GET profile/current_user': [A, (ctx) => ok({ ...lite(ctx.user), accepted: ctx.user.type === 'gamedev', website: '', description: '',
    games: ctx.user.type === 'gamedev' ? [{ _id: idOf(game.name), name: game.name, display_name: game.display_name, appID: game.appID, description: game.description,
      website: game.website, accepted: true, comingSoon: false, gameState: game.gameState, talderenManaged: true, achievements: game.achievements,
      highscores: game.highscores, products: game.products, account_name: game.account_name, imageID: '', marketplaces: [], public: true,
      genres: game.genres, estimatedReleaseDate: '', featured: false }] : [] })],
  'POST profile/change': [A, changeProfile],
  'GET profile/balance': [A, (ctx) => ok({ balance: tok(ctx.user.balance), savings: tok(0), stake: tok(0),
    usePercentage: Math.round((ctx.user.balance / units(game.managedBalanceLimit)) * 10000) / 100 })],
  'GET profile/pendingreward': [A, (ctx) => ok(plain(ctx.user.pending))],
  'POST profile/achievements': [A, (ctx) => needGame(ctx.body.appID) ? fail(needGame(ctx.body.appID)) : ok(Object.entries(ctx.user.achievements).map(([alias, m]) => {
    const a = ach(alias); return { _id: a._id, name: a.name, alias, counter: m.counter, repeatable: a.repeatable, lastEarned: m.lastEarned, reward: Number(plain(m.reward)) };
  }))],
  'POST profile/highscores': [A, (ctx) => needGame(ctx.body.appID) ? fail(needGame(ctx.body.appID)) : ok(Object.entries(ctx.user.highscores).filter(([, m]) => m.submitted).map(([alias, m]) => {
    const h = hsc(alias); return { _id: h._id, name: h.name, alias, highestValue: m.highestValue, reward: Number(plain(m.reward)), lastEarned: m.lastEarned, pot: h.pot, incremental: h.incremental };
  }))],
  'POST profile/products': [A, (ctx) => (needGame(ctx.body.appID) ? fail(needGame(ctx.body.appID)) : ok([]))], // no purchase is ever paid here
  'GET profile/bugreports': [A, (ctx) => (needGameName(ctx.query.game) ? fail(needGameName(ctx.query.game)) : ok(ctx.user.bugreports.map(({ _id, game: g, ...r }) => r)))],
  'GET profile/gamereviews': [A, (ctx) => (needGameName(ctx.query.game) ? fail(needGameName(ctx.query.game)) : ok(ctx.user.reviews[game.name] ? [ctx.user.reviews[game.name]] : []))],
  'GET profile/qr-code': [A, (ctx) => { const w = clampSize(ctx.query.width, 256); return raw(textPng(ctx.user.account_name, w, w, [255, 255, 255], [0, 0, 0]), 'image/png'); }],
  'GET profile/importedigas': [A, importedIgas],
  'POST profile/importedigas': [A, importedIgas],
  'GET profile/validateemail': [P, (ctx) => ok(EMAIL_RE.test(String(ctx.query.email || '')) && !byEmail(ctx.query.email).length)],
  'GET profile/checkdisplayname': [P, (ctx) => ok(displayNameFree(ctx.query.display_name || '', null))],
  'POST accounts/markfor_deletion': [A, (ctx) => {
    if (ctx.body.username && String(ctx.body.username).toLowerCase() !== ctx.user.username) return fail('You can only delete your own account');
    ctx.user.markedForDeletion = now(); return ok('Account marked for deletion');
  }],
  // game
  'GET api/gameinfo': [P, (ctx) => {
    const err = needGameName(ctx.query.gamename); if (err) return fail(err);
    const reviews = [...users.values()].map((u) => u.reviews[game.name]).filter(Boolean);
    return ok({ name: game.name, account_name: game.account_name, display_name: game.display_name, website: game.website, description: game.description,
      genres: game.genres, gameState: game.gameState, rating: reviews.length ? reviews.reduce((s, r) => s + r.rating, 0) / reviews.length : null, reviewNr: reviews.length });
  }],
  'POST game/achievement/list': [P, (ctx) => needGame(ctx.body.appID) ? fail(needGame(ctx.body.appID)) : ok(game.achievements)],
  'POST game/highscore/list': [P, (ctx) => needGame(ctx.body.appID) ? fail(needGame(ctx.body.appID)) : ok(game.highscores)],
  'POST game/product/list': [P, (ctx) => needGame(ctx.body.appID) ? fail(needGame(ctx.body.appID)) : ok(game.products)],
  'POST game/highscore/leaderboard': [P, (ctx) => needGame(ctx.body.appID) ? fail(needGame(ctx.body.appID)) : hsc(ctx.body.alias) ? ok(leaderboard(ctx.body.alias)) : fail(`Highscore '${ctx.body.alias}' not found`)],
  'GET game/topplayers': [P, (ctx) => (needGameName(ctx.query.game) ? fail(needGameName(ctx.query.game)) : ok({ mostEffectivePlayers: [...users.values()]
    .filter((u) => u.totalRewards > 0).sort((a, b) => b.totalRewards - a.totalRewards).slice(0, 10)
    .map((u) => ({ username: u.username, display_name: u.display_name || u.username, score: Object.values(u.highscores).reduce((s, h) => s + h.highestValue, 0), totalRewards: Number(plain(u.totalRewards)) })) }))],
  'GET game/balance': [P, (ctx) => (needGameName(ctx.query.game) ? fail(needGameName(ctx.query.game)) : ok({ balance: tok(gameAccount.balance), hasLowBalance: gameAccount.balance < units(game.lowBalance) }))],
  'POST game/bugspotting/state': [P, (ctx) => needGame(ctx.body.appID) ? fail(needGame(ctx.body.appID)) : ok({ active: game.bugSpotting.active, minReward: game.bugSpotting.minReward, maxReward: game.bugSpotting.maxReward })],
  'GET game/bugspotting/categories': [P, () => ok(game.bugSpotting.categories)],
  'POST game/bugreports/report': [A, bugReport],
  'POST game/rewardachievement': [A, rewardAchievement],
  'POST game/submithighscore': [A, submitHighscore],
  'POST game/buyproduct': [A, (ctx) => {
    const p = game.products.find((x) => x.alias === ctx.body.productAlias);
    if (!p) return fail(`Product '${ctx.body.productAlias}' not found`);
    return fail('Purchase not paid: this stand-in does not process payments');
  }],
  'POST game/review': [A, (ctx) => {
    const r = Number(ctx.body.rating), err = needGame(ctx.body.appID); if (err) return fail(err);
    if (!Number.isInteger(r) || r < 0 || r > 4) return fail('Rating must be between 0 and 4');
    ctx.user.reviews[game.name] = { rating: r, timestamp: now() }; return ok('Review saved');
  }],
  // users, avatars, names
  'GET api/whois/user': [P, whois],
  'GET api/gettype': [P, (ctx) => { const u = users.get(String(ctx.query.username || '').toLowerCase()); return u ? ok(u.type) : fail('User not found'); }],
  'GET api/isvalidaccname': [P, (ctx) => ok(ACCNAME_RE.test(String(ctx.query.accname || '')) && !accountTaken(String(ctx.query.accname)))],
  'GET api/randomaccname': [P, (ctx) => ok(randomAccountName(ctx.query.username || ctx.query.user || ''))],
  'GET api/avatars/getavailable': [P, () => ok(game.avatars)],
  'GET api/avatars/getbyid': [P, avatarById],
  'GET api/avatars/getbyuser': [P, (ctx) => {
    const u = users.get(String(ctx.query.user || '').toLowerCase());
    if (!u) return fail('User not found');
    return String(ctx.query.imageID) === 'true' ? ok(u.imageID) : raw(imagePng(u.imageID), 'image/png');
  }],
  'GET api/images/getbygame': [P, (ctx) => (needGameName(ctx.query.gamename) ? raw('Game not found', 'text/plain', 404) : raw(imagePng(game.name, 256, 256), 'image/png'))],
  // balances and chain
  'GET eos/chaininfoextended': [P, () => ok(game.chain)],
  'POST eos/send': [A, send],
  'GET eos/grab': [A, grab],
  'GET eos/history/transactions': [A, (ctx) => ok(ctx.user.txs.slice(0, 50))],
  'GET eos/history/increases': [A, (ctx) => ok(ctx.user.increases.slice(0, 50))],
  'POST api/history/balance': [A, (ctx) => {
    if (ctx.body.username && String(ctx.body.username).toLowerCase() !== ctx.user.username) return fail('Not allowed');
    return ok({ _id: idOf(ctx.user.username), username: ctx.user.username, type: ctx.user.type, balances: ctx.user.balances });
  }],
  // IGA / NFT service (plain JSON, no envelope) and IPFS
  'GET ipfs/gateways': [P, () => jsonRaw([`${BASE}/ipfs/`])],
  'GET nfts': [P, (ctx) => {
    const u = users.get(String(ctx.query.accountName || '').toLowerCase()) || byAccount(String(ctx.query.accountName || ''));
    if (!u) return jsonRaw({ error: 'Account not found' }, 404);
    return jsonRaw(nftAssets.filter((a) => a.owner === u.username).map(({ owner, ...a }) => a));
  }],
  'GET nfts/all': [P, () => jsonRaw([...templates.values()])],
  'GET nft/template': [P, (ctx) => { const t = templates.get(Number(ctx.query.templateId)); return t ? jsonRaw(t) : jsonRaw({ error: 'Template not found' }, 404); }],
  'POST nft': [P, createNft],
  'GET nft/details': [P, (ctx) => jsonRaw(nftDetails.filter((d) => !ctx.query.owner || d.Owner === String(ctx.query.owner).toLowerCase()))],
  'POST api/v0/add': [P, ipfsApiAdd],
};

// ---------------------------------------------------------------- HTTP plumbing
function readBody(req) {
  return new Promise((resolve, reject) => {
    const chunks = []; let size = 0;
    req.on('data', (c) => { size += c.length; if (size > 64 * 1024 * 1024) { reject(new Error('body too large')); req.destroy(); } else chunks.push(c); });
    req.on('end', () => resolve(Buffer.concat(chunks))); req.on('error', reject);
  });
}
function parseMultipart(buf, boundary) {
  const fields = {}, files = [], delim = Buffer.from(`--${boundary}`);
  let pos = buf.indexOf(delim);
  while (pos !== -1) {
    pos += delim.length;
    if (buf.slice(pos, pos + 2).toString() === '--') break;
    const headEnd = buf.indexOf('\r\n\r\n', pos); if (headEnd < 0) break;
    const next = buf.indexOf(delim, headEnd + 4); if (next < 0) break;
    const head = buf.slice(pos, headEnd).toString(), data = buf.slice(headEnd + 4, next - 2);
    const name = (/name="([^"]*)"/i.exec(head) || [])[1], filename = (/filename="([^"]*)"/i.exec(head) || [])[1];
    if (filename !== undefined) files.push({ name, filename, type: (/content-type:\s*([^\r\n;]+)/i.exec(head) || [])[1], data });
    else if (name) fields[name] = data.toString();
    pos = next;
  }
  return { fields, files };
}
function parseBody(buf, type = '') {
  if (!buf.length) return { body: {}, files: [] };
  const boundary = /boundary=(?:"([^"]+)"|([^;]+))/i.exec(type);
  if (/multipart\/form-data/i.test(type) && boundary) { const m = parseMultipart(buf, boundary[1] || boundary[2]); return { body: m.fields, files: m.files }; }
  if (/x-www-form-urlencoded/i.test(type)) return { body: Object.fromEntries(new URLSearchParams(buf.toString())), files: [] };
  try { const v = JSON.parse(buf.toString()); return { body: v && typeof v === 'object' ? v : {}, files: [] }; } catch { return { body: {}, files: [] }; }
}
const decode = (v) => { try { return decodeURIComponent(v); } catch { return v; } };
function sessionOf(req) {
  const fromCookie = String(req.headers.cookie || '').split(';').map((c) => decode(c.split('=').slice(1).join('=').trim()))
    .map((v) => v.replace(/^s:/, '').split('.')[0]).find((v) => sessions.has(v));
  const q = new URL(req.url, BASE).searchParams.get('sid');
  return fromCookie || (q && sessions.has(q) ? q : null);
}
function findRoute(method, path) {
  let p = path.replace(/\/+/g, '/').replace(/^\/|\/$/g, '').toLowerCase();
  if (R[`${method} ${p}`]) return R[`${method} ${p}`];
  if (p === 'api') p = '';
  else if (p.startsWith('api/')) p = p.slice(4);
  return R[`${method} ${p}`];
}

// Runs one route. sid: the session the caller presented (cookie, or the gateway envelope's sessionId).
async function dispatch(method, path, query, body, files, sid, req) {
  const route = findRoute(method, path);
  if (!route) return fail(`Cannot ${method} /${path.replace(/^\/+/, '')}`, 404);
  const user = sid ? users.get(sessions.get(sid)) : null;
  if (route[0] && !user) return fail('Not logged in', 401);
  const ctx = { method, path, query, body, files, sid, user, req, cookies: [] };
  const out = await route[1](ctx);
  out.cookies = ctx.cookies;
  return out;
}
function reply(res, out) {
  const headers = {};
  if (out.cookies && out.cookies.length) headers['Set-Cookie'] = out.cookies;
  if (out.raw) { headers['Content-Type'] = out.type; res.writeHead(out.status || 200, headers); return res.end(out.body); }
  headers['Content-Type'] = 'application/json';
  res.writeHead(out.status || 200, headers); res.end(JSON.stringify(out.body));
}

// WebGL builds go through a gateway: POST gateway/authenticate {appID} -> {token}; every other call carries the
// token in 'authorization-token' and travels as {url, method, sessionId, body} to gateway/sendRequest.
async function gateway(req, res, route, body) {
  if (route === 'authenticate') {
    if (body.appID !== game.appID) return reply(res, fail(`Game with appID '${body.appID}' not found`, 401));
    const token = crypto.randomBytes(24).toString('hex'); gatewayTokens.add(token); return reply(res, jsonRaw({ token }));
  }
  if (!gatewayTokens.has(req.headers['authorization-token'])) return reply(res, fail('Invalid gateway token', 401));
  if (route === 'login') {
    const out = await dispatch('POST', 'auth/login', {}, body, [], null, req);
    const sid = (out.cookies[0] || '').split(';')[0].split('=')[1];
    return reply(res, { ...out, body: { ...out.body, connectsid: sid || null } });
  }
  if (route === 'sendrequest' || route === 'image') {
    const target = new URL(String(body.url || '').replace(/^\/*/, '/'), BASE);
    const inner = route === 'image' ? { imageID: body.body } : typeof body.body === 'string' ? parseBody(Buffer.from(body.body)).body : body.body || {};
    const query = Object.fromEntries(target.searchParams);
    if (route === 'image') Object.assign(query, inner);
    const out = await dispatch(String(body.method || 'GET').toUpperCase(), target.pathname, query, inner, [], sessions.has(body.sessionId) ? body.sessionId : null, req);
    return reply(res, out);
  }
  return reply(res, fail('Unknown gateway route', 404));
}

const server = http.createServer(async (req, res) => {
  try {
    const url = new URL(req.url, BASE);
    const path = url.pathname.replace(/\/+/g, '/');
    const ipfsMatch = /^\/ipfs\/([^/]*)\/?$/.exec(path);
    if (req.method === 'GET' || req.method === 'HEAD') {
      if (ipfsMatch && ipfsMatch[1] && ipfsMatch[1] !== 'gateways') {
        const f = ipfs.get(ipfsMatch[1]);
        if (!f) return reply(res, raw('not found', 'text/plain', 404));
        return reply(res, raw(req.method === 'HEAD' ? '' : f.data, f.type));
      }
      if (ipfsMatch && !ipfsMatch[1]) return reply(res, raw(`IPFS gateway stand-in: ${ipfs.size} files`, 'text/plain'));
    }
    const { body, files } = parseBody(await readBody(req), req.headers['content-type']);
    const gw = /^\/gateway\/([a-z]+)$/i.exec(path);
    if (gw && req.method === 'POST') return await gateway(req, res, gw[1].toLowerCase(), body);
    const method = req.method === 'HEAD' ? 'GET' : req.method;
    reply(res, await dispatch(method, path, Object.fromEntries(url.searchParams), body, files, sessionOf(req), req));
  } catch (e) {
    console.error(e);
    if (!res.headersSent) reply(res, fail(`Internal error: ${e.message}`, 500));
  }
});

// ---------------------------------------------------------------- Socket.IO (path /api/socket.io, Engine.IO v4, v3 allowed)
const io = new Server(server, { path: '/api/socket.io', allowEIO3: true, cors: { origin: true, credentials: true } });
const upgradeSessions = new Map(); // engine id -> session id, from requests after the handshake (e.g. the websocket upgrade)
io.engine.on('headers', (headers, req) => { const sid = sessionOf(req); if (sid && req._query && req._query.sid) upgradeSessions.set(req._query.sid, sid); });
const userOf = (socket) => {
  if (!socket.data.sid || !sessions.has(socket.data.sid)) {
    const sid = upgradeSessions.get(socket.conn.id) || (socket.handshake.auth && socket.handshake.auth.sid);
    socket.data.sid = sid && sessions.has(sid) ? sid : null;
  }
  const u = socket.data.sid ? users.get(sessions.get(socket.data.sid)) : null;
  if (u) socket.join(`user:${u.username}`);
  return u;
};

function increaseFeedback(socket, u, r) {
  const a = (r && r.deviceActivityInformation) || {};
  const s = u.activeSession;
  let err = '';
  if (u.needsCaptcha) err = 'Pending captcha validation';
  else if (!r || r.appId !== game.appID) err = `Game with appID '${r && r.appId}' not found`;
  else if (!s || s.deviceID !== r.deviceUUID) err = 'The origin of this request does not match the active game session';
  else if (a.gameState === 0 || a.gameState === 'IDLE') err = 'Game is in the idle state';
  else if (!r.signature) err = 'Missing activity signature';
  else if (!(Number(a.touchCount) > 0 || Number(a.controllerInteractionCount) > 0)) err = 'Not enough player interaction';
  if (!err) {
    u.pending += units(game.network.rewardPerIncrease); u.increaseCount++; s.lastActivity = now();
    const every = game.network.captchaEveryIncreases;
    if (every > 0 && u.increaseCount % every === 0) u.needsCaptcha = true;
  }
  socket.emit('increase_feedback', { success: !err, errorMessage: err });
}

io.on('connection', (socket) => {
  socket.data.sid = sessionOf(socket.request) || (socket.handshake.auth && socket.handshake.auth.sid) || null;
  userOf(socket);
  const onPlayerConnection = (p = {}, retried = false) => {
    const u = userOf(socket);
    // A polling-first client only presents its cookie on the websocket upgrade: wait for it once.
    if (!u && !retried && socket.conn.transport.name !== 'websocket') return socket.conn.once('upgrade', () => onPlayerConnection(p, true));
    if (!u) return socket.emit('increase_feedback', { success: false, errorMessage: 'Not logged in' });
    socket.data.device = { appID: p.appId, gameName: game.name, deviceID: p.deviceUUID, deviceName: p.deviceName };
    const s = u.activeSession;
    const activeElsewhere = s && s.active && s.deviceID !== p.deviceUUID &&
      [...io.sockets.sockets.values()].some((o) => o !== socket && o.data.device && o.data.device.deviceID === s.deviceID && userOf(o) === u);
    if (activeElsewhere) socket.emit('active_game_session_switch', s);
    else u.activeSession = { ...socket.data.device, lastActivity: now(), active: true, confirmed: true };
    clearInterval(socket.data.timer);
    socket.data.timer = setInterval(() => {
      const cur = userOf(socket); if (!cur) return;
      socket.emit('game_increase', { token: crypto.randomBytes(16).toString('hex') }, (r) => increaseFeedback(socket, cur, r));
    }, INCREASE_MS);
  };
  socket.on('player_connection', (p) => onPlayerConnection(p || {}));
  socket.on('change_active_game_session', () => {
    const u = userOf(socket);
    if (!u || !socket.data.device) return;
    u.activeSession = { ...socket.data.device, lastActivity: now(), active: true, confirmed: true };
    io.to(`user:${u.username}`).emit('new_active_game_session', u.activeSession);
  });
  socket.on('disconnect', () => {
    clearInterval(socket.data.timer); upgradeSessions.delete(socket.conn.id);
    const u = socket.data.sid ? users.get(sessions.get(socket.data.sid)) : null;
    if (u && u.activeSession && socket.data.device && u.activeSession.deviceID === socket.data.device.deviceID) u.activeSession.active = false;
  });
});

server.listen(PORT, HOST, () => console.log(`listening on ${HOST}:${PORT}`));
