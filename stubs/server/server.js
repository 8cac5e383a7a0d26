// Stand-in for the LANMERIA backend (REST), its Socket.IO channel, the IGA/NFT service and the IPFS gateway: a game's server, not rebuilt.
'use strict';

const http = require('http');
const crypto = require('crypto');
const { Server } = require('socket.io');

const PORT = Number(process.env.PORT || 3000);
const HOST = '127.0.0.1';
const BASE = `http://localhost:${PORT}`;
const COOKIE = 'connect.sid';
const game = require('./game.json');
const TOKEN = game.tokenName;

// ---------------------------------------------------------------- amounts (integer 1/10000 units)
const units = (v) => { const n = Number(String(v ?? '').replace(TOKEN, '').replace(',', '.').trim()); return Number.isFinite(n) ? Math.round(n * 10000) : NaN; };
const plain = (u) => (u / 10000).toFixed(4);
const tok = (u) => `${plain(u)} ${TOKEN}`;
const now = () => new Date().toISOString();
const EPOCH = new Date(0).toISOString();
const newId = () => crypto.randomBytes(12).toString('hex');
const idOf = (s) => crypto.createHash('sha1').update(s).digest('hex').slice(0, 24);
// Images (avatars, game image, QR code, captcha) are not drawn here: every one is this blank 1x1 PNG.
const BLANK_PNG = Buffer.from('iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==', 'base64');

// ---------------------------------------------------------------- state (memory only)
for (const list of [game.achievements, game.highscores, game.products]) for (const x of list) x._id = idOf(game.name + x.alias);
const gameAccount = { account_name: game.account_name, balance: units(game.balance), txs: [] };
const users = new Map();     // username -> user
const sessions = new Map();  // session id -> username
const ipfs = new Map();      // cid -> { data: Buffer, type }
const templates = new Map(); // template_id -> template
const nftAssets = [];        // minted assets, one per created template

const hash = (pw, salt) => crypto.scryptSync(String(pw), salt, 32).toString('hex');
const PASSWORD_RE = /^(?=.*\d)(?=.*[a-z])(?=.*[A-Z])\S{6,64}$/;
const USERNAME_RE = /^[a-z0-9.]{4,20}$/;
const EMAIL_RE = /^[^\s@]+@[^\s@]+\.[^\s@]+$/;
const ACCNAME_RE = /^[a-z1-5][a-z1-5.]{10}[a-z1-5]$/;
const byAccount = (acc) => [...users.values()].find((u) => u.account_name === acc);
const byEmail = (email) => [...users.values()].filter((u) => u.email === String(email || '').toLowerCase());
const accountTaken = (acc) => acc === gameAccount.account_name || !!byAccount(acc);
const allAvatars = () => Object.values(game.avatars).flat();
const ach = (alias) => game.achievements.find((a) => a.alias === alias);
const hsc = (alias) => game.highscores.find((h) => h.alias === alias);

function lite(u) {
  return {
    type: u.type, username: u.username, account_name: u.account_name, display_name: u.display_name,
    imageID: u.imageID, email: u.email, emailVerified: false, darkTheme: u.darkTheme,
    talderenManaged: true, metakeepManaged: false, suspendedTimestamp: EPOCH, suspendedExpiry: EPOCH,
  };
}

// Moves amount (units) between two accounts (a user or the game account) and records it on both sides.
function transfer(from, to, amount, memo) {
  from.balance -= amount; to.balance += amount;
  const txid = crypto.randomBytes(32).toString('hex');
  const tx = { block_time: now(), from: from.account_name, to: to.account_name, amount: tok(amount), memo, link: txid };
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

// IPFS store: CIDv1, raw codec, sha2-256, base32.
function ipfsAdd(data, type) {
  const bytes = Buffer.concat([Buffer.from([0x01, 0x55, 0x12, 0x20]), crypto.createHash('sha256').update(data).digest()]);
  let bits = 0, val = 0, cid = 'b';
  for (const byte of bytes) { val = (val << 8) | byte; bits += 8; while (bits >= 5) { cid += 'abcdefghijklmnopqrstuvwxyz234567'[(val >>> (bits - 5)) & 31]; bits -= 5; } }
  if (bits > 0) cid += 'abcdefghijklmnopqrstuvwxyz234567'[(val << (5 - bits)) & 31];
  ipfs.set(cid, { data, type: type || 'application/octet-stream' });
  return cid;
}

// ---------------------------------------------------------------- envelope helpers
const ok = (data = null) => ({ body: { success: true, errorMessage: '', data } });
const fail = (errorMessage, status = 200) => ({ status, body: { success: false, errorMessage, data: null } });
const raw = (body, type, status = 200) => ({ raw: true, status, type, body });
const png = () => raw(BLANK_PNG, 'image/png');
const jsonRaw = (obj, status = 200) => raw(JSON.stringify(obj), 'application/json', status);
const needGame = (appID) => (appID && appID !== game.appID ? `Game with appID '${appID}' not found` : null);
const needGameName = (name) => (name && name.toLowerCase() !== game.name.toLowerCase() ? `Game '${name}' not found` : null);
// A POST route of the game: answers the game's error when the appID is not this game's.
const forGame = (handler) => (ctx) => (needGame(ctx.body.appID) ? fail(needGame(ctx.body.appID)) : handler(ctx));

function newSession(ctx, u) {
  const sid = crypto.randomBytes(24).toString('hex');
  sessions.set(sid, u.username);
  ctx.cookies.push(`${COOKIE}=${sid}; Path=/; HttpOnly; SameSite=Lax`);
}

// ---------------------------------------------------------------- handlers
function register(ctx) {
  const b = ctx.body;
  const username = String(b.username || '').toLowerCase(), email = String(b.email || '').toLowerCase();
  let acc = String(b.account_name || '').toLowerCase();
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
    username, email, account_name: acc, display_name: '', type: b.type === 'gamedev' ? 'gamedev' : 'user',
    salt, password: hash(b.password, salt), imageID: allAvatars()[0], darkTheme: false,
    balance: 0, pending: 0, totalRewards: 0, txs: [], balances: [], increases: [], increaseCount: 0,
    achievements: {}, highscores: {}, reviews: {}, bugreports: [], importedAssets: {}, cachedData: null,
    needsCaptcha: false, captcha: null, activeDevice: null,
  };
  users.set(username, u);
  return ok(lite(u));
}

function login(ctx) {
  const name = String(ctx.body.username || '').toLowerCase();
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

const displayNameFree = (name, self) => /^\S.{2,19}$/.test(String(name)) && ![...users.values()].some((x) => x !== self && (x.display_name || '').toLowerCase() === String(name).toLowerCase());

function changeProfile(ctx) {
  const u = ctx.user, b = ctx.body;
  const passwordOk = hash(b.password || '', u.salt) === u.password;
  if (b.email) {
    const email = String(b.email).toLowerCase();
    if (!passwordOk) return fail('Wrong password');
    if (!EMAIL_RE.test(email)) return fail('Invalid email');
    if (byEmail(email).some((x) => x !== u)) return fail('Email already in use');
    u.email = email;
  }
  if (b.displayName !== undefined && b.displayName !== null) {
    if (!passwordOk) return fail('Wrong password');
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

// The captcha image is the blank placeholder; its text is written to the server's console.
function captchaGet(ctx) {
  const u = ctx.user, c = game.captcha;
  const text = Array.from({ length: c.length }, () => 'ACDEFHJKLMNPRTUVWXY3479'[crypto.randomInt(23)]).join('');
  const created = new Date();
  u.captcha = { text, attempts: 0, expires: new Date(created.getTime() + c.expiresSeconds * 1000) };
  console.log(`[captcha for ${u.username}] ${text}`);
  return ok({ captcha: BLANK_PNG.toString('base64'), width: 1, height: 1, created: created.toISOString(),
    expires: u.captcha.expires.toISOString(), maxAttempts: c.maxAttempts, currentAttempts: 0 });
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
  if (!b.encryptedPayload) return fail('Missing encrypted payload');
  const list = Array.isArray(b.highscores) ? b.highscores : [];
  const unknown = list.filter((s) => !hsc(s.alias)).map((s) => s.alias);
  if (!list.length || unknown.length) return fail(unknown.length ? `Highscore not found: ${unknown.join(', ')}` : 'No highscores sent');
  if (list.some((s) => !Number.isInteger(Number(s.score)) || Number(s.score) < 0)) return fail('Invalid score');
  let paid = 0;
  for (const s of list) {
    const h = hsc(s.alias), score = Number(s.score);
    const mine = u.highscores[h.alias] || (u.highscores[h.alias] = { highestValue: 0, reward: 0, lastEarned: EPOCH });
    const next = h.incremental ? mine.highestValue + score : Math.max(mine.highestValue, score);
    if (next > mine.highestValue) {
      const reward = payReward(u, Math.min(Math.round(score * h.coefficient * 10000), units(h.pot)), `Highscore: ${h.name}`);
      mine.highestValue = next; mine.reward += reward; mine.lastEarned = now(); paid += reward;
    }
  }
  return ok(plain(paid));
}

const leaderboard = (alias) => [...users.values()].filter((u) => u.highscores[alias])
  .map((u) => ({ username: u.username, display_name: u.display_name || u.username, score: u.highscores[alias].highestValue }))
  .sort((a, b) => b.score - a.score).slice(0, 100);

function bugReport(ctx) {
  const u = ctx.user, b = ctx.body, bs = game.bugSpotting;
  if (!bs.active) return fail('Bug reporting is not enabled for this game');
  if (!b.encryptedPayload) return fail('Missing encrypted payload');
  if (!b.title || !b.description) return fail('Title and description are required');
  if (!bs.categories.includes(b.category)) return fail(`Unknown category '${b.category}'`);
  const file = ctx.files[0];
  if (!file || !file.data.length) return fail('The bug report needs an image');
  const report = { _id: newId(), gameVersion: String(b.gameVersion || ''), title: String(b.title), description: String(b.description),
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
  if (u.pending <= 0) return fail('There is no pending reward to grab');
  const network = { account_name: game.chain.tokenContract, balance: u.pending, txs: [] };
  transfer(network, u, u.pending, `Game network reward: ${game.name}`);
  u.increases.unshift({ block_time: now() });
  u.pending = 0;
  return ok('Pending reward grabbed');
}

function importedIgas(ctx) {
  const u = ctx.user, b = ctx.body;
  if (ctx.method === 'GET') {
    const name = ctx.query.AppName;
    return ok(name ? u.importedAssets[name] || { game: name, assetsIds: [], timestamp: 0 } : u.cachedData);
  }
  if (b.CachedData !== undefined) { u.cachedData = b.CachedData ? String(b.CachedData) : null; return ok(null); }
  if (!b.AppName || !Array.isArray(b.ImportedAssets)) return fail('AppName and ImportedAssets are required');
  u.importedAssets[b.AppName] = { game: b.AppName, assetsIds: b.ImportedAssets.map(Number), timestamp: Number(b.LastUpdateTime) || 0 };
  return ok(u.importedAssets[b.AppName]);
}

// NFT service: creates a user's NFT from the uploaded asset file and thumbnail, stores both on the gateway and mints
// one copy to its owner. The template keeps the custom data the asset file carries (its stats and Version).
function createNft(ctx) {
  const b = ctx.body;
  if (!String(ctx.req.headers.authorization || '').trim()) return jsonRaw({ error: 'Missing authorization token' }, 401);
  const owner = users.get(String(b.username || '').toLowerCase());
  if (!owner) return jsonRaw({ error: 'Unknown owner' }, 404);
  const asset = ctx.files.find((f) => f.name === 'asset'), thumb = ctx.files.find((f) => f.name === 'thumbnail');
  if (!b.name || !asset || !asset.data.length) return jsonRaw({ error: 'name and asset file are required' }, 400);
  let customData = {};
  try { customData = JSON.parse(asset.data.toString()).CustomData || {}; } catch { /* not a JSON asset: no custom data */ }
  const fileCid = ipfsAdd(asset.data, 'application/json'), imageCid = thumb && thumb.data.length ? ipfsAdd(thumb.data, 'image/png') : '';
  const maxSupply = Math.max(1, Number(b.maxSupply) | 0);
  const immutable = { Name: String(b.name), AssetType: String(b.assetType || ''), FileCID: fileCid, ImageCID: imageCid,
    CustomData: { Version: String(b.version || ''), ...customData } };
  const templateId = templates.size + 1;
  templates.set(templateId, { template_id: templateId, transferable: 1, burnable: 1, max_supply: maxSupply, issued_supply: 1, immutable_data: JSON.stringify(immutable) });
  const assetId = String(1099511627776 + nftAssets.length);
  nftAssets.push({ owner: owner.username, asset_id: assetId, collection_name: game.name.toLowerCase(), template_id: templateId, ram_payer: game.account_name,
    backed_tokens: [], immutable_data: JSON.stringify(immutable), mutable_data: '{}' });
  return jsonRaw({ Id: newId(), Cid: fileCid, TemplateId: templateId, MintTransactionId: crypto.randomBytes(32).toString('hex'), Owner: owner.username,
    Name: immutable.Name, AssetType: immutable.AssetType, MaxSupply: maxSupply, ImageId: imageCid, ImageCid: imageCid, CustomData: immutable.CustomData }, 201);
}

// ---------------------------------------------------------------- route table: 'METHOD path' -> [needs a session?, handler]
const A = true, P = false;
const noMail = () => fail('This server stand-in sends no email');
const R = {
  'GET ': [P, () => ok('LANMERIA backend stand-in')],
  'GET maintenance': [P, () => raw('online', 'text/plain')],
  'GET api/currentsdkversion': [P, () => ok(game.sdkVersion)],
  // auth
  'POST auth/register': [P, register],
  'POST auth/login': [P, login],
  'POST auth/logout': [A, logout],
  'POST auth/changepassword': [A, changePassword],
  'GET auth/captcha': [A, captchaGet],
  'POST auth/captcha': [A, captchaPost],
  'POST auth/recover/forgotpassword': [P, noMail],
  'POST auth/recover/forgotusername': [P, noMail],
  'POST auth/verification/resend': [A, noMail],
  // profile
  'GET profile/current_user_lite': [A, (ctx) => ok(lite(ctx.user))],
  'GET profile/current_user': [A, (ctx) => ok({ ...lite(ctx.user), accepted: ctx.user.type === 'gamedev', website: '', description: '', games: [] })],
  'POST profile/change': [A, changeProfile],
  'GET profile/balance': [A, (ctx) => ok({ balance: tok(ctx.user.balance), savings: tok(0), stake: tok(0),
    usePercentage: Math.round((ctx.user.balance / units(game.managedBalanceLimit)) * 10000) / 100 })],
  'GET profile/pendingreward': [A, (ctx) => ok(plain(ctx.user.pending))],
  'POST profile/achievements': [A, forGame((ctx) => ok(Object.entries(ctx.user.achievements).map(([alias, m]) => {
    const a = ach(alias); return { _id: a._id, name: a.name, alias, counter: m.counter, repeatable: a.repeatable, lastEarned: m.lastEarned, reward: Number(plain(m.reward)) };
  })))],
  'POST profile/highscores': [A, forGame((ctx) => ok(Object.entries(ctx.user.highscores).map(([alias, m]) => {
    const h = hsc(alias); return { _id: h._id, name: h.name, alias, highestValue: m.highestValue, reward: Number(plain(m.reward)), lastEarned: m.lastEarned, pot: h.pot, incremental: h.incremental };
  })))],
  'POST profile/products': [A, forGame(() => ok([]))], // no purchase is ever paid here
  'GET profile/bugreports': [A, (ctx) => (needGameName(ctx.query.game) ? fail(needGameName(ctx.query.game)) : ok(ctx.user.bugreports.map(({ _id, ...r }) => r)))],
  'GET profile/gamereviews': [A, (ctx) => (needGameName(ctx.query.game) ? fail(needGameName(ctx.query.game)) : ok(ctx.user.reviews[game.name] ? [ctx.user.reviews[game.name]] : []))],
  'GET profile/qr-code': [A, png],
  'GET profile/importedigas': [A, importedIgas],
  'POST profile/importedigas': [A, importedIgas],
  'GET profile/validateemail': [P, (ctx) => ok(EMAIL_RE.test(String(ctx.query.email || '')) && !byEmail(ctx.query.email).length)],
  'GET profile/checkdisplayname': [P, (ctx) => ok(displayNameFree(ctx.query.display_name || '', null))],
  'POST accounts/markfor_deletion': [A, (ctx) => { ctx.user.markedForDeletion = now(); return ok('Account marked for deletion'); }],
  // game
  'GET api/gameinfo': [P, (ctx) => {
    const err = needGameName(ctx.query.gamename); if (err) return fail(err);
    const reviews = [...users.values()].map((u) => u.reviews[game.name]).filter(Boolean);
    return ok({ name: game.name, account_name: game.account_name, display_name: game.display_name, website: game.website, description: game.description,
      genres: game.genres, gameState: game.gameState, rating: reviews.length ? reviews.reduce((s, r) => s + r.rating, 0) / reviews.length : null, reviewNr: reviews.length });
  }],
  'POST game/achievement/list': [P, forGame(() => ok(game.achievements))],
  'POST game/highscore/list': [P, forGame(() => ok(game.highscores))],
  'POST game/product/list': [P, forGame(() => ok(game.products))],
  'POST game/highscore/leaderboard': [P, forGame((ctx) => (hsc(ctx.body.alias) ? ok(leaderboard(ctx.body.alias)) : fail(`Highscore '${ctx.body.alias}' not found`)))],
  'GET game/topplayers': [P, (ctx) => (needGameName(ctx.query.game) ? fail(needGameName(ctx.query.game)) : ok({ mostEffectivePlayers: [...users.values()]
    .filter((u) => u.totalRewards > 0).sort((a, b) => b.totalRewards - a.totalRewards).slice(0, 10)
    .map((u) => ({ username: u.username, display_name: u.display_name || u.username, score: Object.values(u.highscores).reduce((s, h) => s + h.highestValue, 0), totalRewards: Number(plain(u.totalRewards)) })) }))],
  'GET game/balance': [P, (ctx) => (needGameName(ctx.query.game) ? fail(needGameName(ctx.query.game)) : ok({ balance: tok(gameAccount.balance), hasLowBalance: gameAccount.balance < units(game.lowBalance) }))],
  'POST game/bugspotting/state': [P, forGame(() => ok({ active: game.bugSpotting.active, minReward: game.bugSpotting.minReward, maxReward: game.bugSpotting.maxReward }))],
  'GET game/bugspotting/categories': [P, () => ok(game.bugSpotting.categories)],
  'POST game/bugreports/report': [A, forGame(bugReport)],
  'POST game/rewardachievement': [A, forGame(rewardAchievement)],
  'POST game/submithighscore': [A, forGame(submitHighscore)],
  'POST game/buyproduct': [A, (ctx) => (game.products.some((x) => x.alias === ctx.body.productAlias)
    ? fail('Purchase not paid: this stand-in does not process payments') : fail(`Product '${ctx.body.productAlias}' not found`))],
  'POST game/review': [A, forGame((ctx) => {
    const r = Number(ctx.body.rating);
    if (!Number.isInteger(r) || r < 0 || r > 4) return fail('Rating must be between 0 and 4');
    ctx.user.reviews[game.name] = { rating: r, timestamp: now() }; return ok('Review saved');
  })],
  // users, avatars, names
  'GET api/whois/user': [P, whois],
  'GET api/gettype': [P, (ctx) => { const u = users.get(String(ctx.query.username || '').toLowerCase()); return u ? ok(u.type) : fail('User not found'); }],
  'GET api/isvalidaccname': [P, (ctx) => ok(ACCNAME_RE.test(String(ctx.query.accname || '')) && !accountTaken(String(ctx.query.accname)))],
  'GET api/randomaccname': [P, (ctx) => ok(randomAccountName(ctx.query.username))],
  'GET api/avatars/getavailable': [P, () => ok(game.avatars)],
  // The image id comes as the query's only key (the SDK's own form of this call).
  'GET api/avatars/getbyid': [P, (ctx) => (Object.keys(ctx.query).some((k) => allAvatars().includes(k)) ? png() : raw('Image not found', 'text/plain', 404))],
  'GET api/avatars/getbyuser': [P, (ctx) => {
    const u = users.get(String(ctx.query.user || '').toLowerCase());
    if (!u) return fail('User not found');
    return String(ctx.query.imageID) === 'true' ? ok(u.imageID) : png();
  }],
  'GET api/images/getbygame': [P, (ctx) => (needGameName(ctx.query.gamename) ? raw('Game not found', 'text/plain', 404) : png())],
  // balances and chain
  'GET eos/chaininfoextended': [P, () => ok(game.chain)],
  'POST eos/send': [A, send],
  'GET eos/grab': [A, grab],
  'GET eos/history/transactions': [A, (ctx) => ok(ctx.user.txs.slice(0, 50))],
  'GET eos/history/increases': [A, (ctx) => ok(ctx.user.increases.slice(0, 50))],
  'POST api/history/balance': [A, (ctx) => ok({ _id: idOf(ctx.user.username), username: ctx.user.username, type: ctx.user.type, balances: ctx.user.balances })],
  // IGA / NFT service (plain JSON, no envelope); the gateway itself is GET /ipfs/<cid>
  'GET ipfs/gateways': [P, () => jsonRaw([`${BASE}/ipfs/`])],
  'GET ipfs': [P, () => raw('IPFS gateway stand-in', 'text/plain')],
  'GET nfts': [P, (ctx) => {
    const u = users.get(String(ctx.query.accountName || '').toLowerCase()) || byAccount(String(ctx.query.accountName || ''));
    if (!u) return jsonRaw({ error: 'Account not found' }, 404);
    return jsonRaw(nftAssets.filter((a) => a.owner === u.username).map(({ owner, ...a }) => a));
  }],
  'GET nfts/all': [P, () => jsonRaw([...templates.values()])],
  'GET nft/template': [P, (ctx) => { const t = templates.get(Number(ctx.query.templateId)); return t ? jsonRaw(t) : jsonRaw({ error: 'Template not found' }, 404); }],
  'POST nft': [P, createNft],
};

// ---------------------------------------------------------------- HTTP plumbing
function readBody(req) {
  return new Promise((resolve, reject) => {
    const chunks = [];
    req.on('data', (c) => chunks.push(c));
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
    const name = (/name="?([^";\r\n]*)"?/i.exec(head) || [])[1], filename = (/filename="?([^";\r\n]*)"?/i.exec(head) || [])[1];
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
  try { const v = JSON.parse(buf.toString()); return { body: v && typeof v === 'object' ? v : {}, files: [] }; } catch { return { body: {}, files: [] }; }
}
// The session the caller presents in its connect.sid cookie, if the server knows it.
function sessionOf(req) {
  const sid = String(req.headers.cookie || '').split(';').map((c) => c.trim().split('='))
    .filter(([k]) => k === COOKIE).map(([, v]) => decodeURIComponent(v || '')).find((v) => sessions.has(v));
  return sid || null;
}
// Paths come with or without the API's "api/" prefix (the SDK's base address already ends in /api).
function findRoute(method, path) {
  let p = path.replace(/\/+/g, '/').replace(/^\/|\/$/g, '').toLowerCase();
  if (R[`${method} ${p}`]) return R[`${method} ${p}`];
  if (p === 'api') p = '';
  else if (p.startsWith('api/')) p = p.slice(4);
  return R[`${method} ${p}`];
}

const server = http.createServer(async (req, res) => {
  const headers = {};
  let out;
  try {
    const url = new URL(req.url, BASE);
    const cid = /^\/ipfs\/([^/]+)\/?$/.exec(url.pathname);
    if (req.method === 'GET' && cid && ipfs.has(cid[1])) out = raw(ipfs.get(cid[1]).data, ipfs.get(cid[1]).type);
    else {
      const { body, files } = parseBody(await readBody(req), req.headers['content-type']);
      const route = findRoute(req.method, url.pathname);
      const sid = sessionOf(req), user = sid ? users.get(sessions.get(sid)) : null;
      const ctx = { method: req.method, query: Object.fromEntries(url.searchParams), body, files, sid, user, req, cookies: [] };
      if (!route) out = fail(`Cannot ${req.method} ${url.pathname}`, 404);
      else if (route[0] && !user) out = fail('Not logged in', 401);
      else out = route[1](ctx);
      if (ctx.cookies.length) headers['Set-Cookie'] = ctx.cookies;
    }
  } catch (e) {
    console.error(e);
    out = fail(`Internal error: ${e.message}`, 500);
  }
  headers['Content-Type'] = out.raw ? out.type : 'application/json';
  res.writeHead(out.status || 200, headers);
  res.end(out.raw ? out.body : JSON.stringify(out.body));
});

// ---------------------------------------------------------------- Socket.IO (path /api/socket.io); the session comes in the cookie
const io = new Server(server, { path: '/api/socket.io', allowEIO3: true });

// The answer to a game_increase poll: a pending network reward when the report holds, else the reason.
function increaseFeedback(socket, u, r) {
  const a = (r && r.deviceActivityInformation) || {};
  let err = '';
  if (u.needsCaptcha) err = 'Pending captcha validation';
  else if (!r || r.appId !== game.appID) err = `Game with appID '${r && r.appId}' not found`;
  else if (u.activeDevice !== r.deviceUUID) err = 'The origin of this request does not match the active game session';
  else if (a.gameState === 0) err = 'Game is in the idle state';
  else if (!r.signature) err = 'Missing activity signature';
  else if (!(Number(a.touchCount) > 0 || Number(a.controllerInteractionCount) > 0)) err = 'Not enough player interaction';
  if (!err) {
    u.pending += units(game.network.rewardPerIncrease); u.increaseCount++;
    if (u.increaseCount % game.network.captchaEveryIncreases === 0) u.needsCaptcha = true;
  }
  socket.emit('increase_feedback', { success: !err, errorMessage: err });
}

io.on('connection', (socket) => {
  socket.data.sid = sessionOf(socket.request);
  const userOf = () => (sessions.has(socket.data.sid) ? users.get(sessions.get(socket.data.sid)) : null);
  const u = userOf();
  if (u) socket.join(`user:${u.username}`);
  // The device that announces itself last is the user's active game session; it is polled for activity.
  socket.on('player_connection', (p = {}) => {
    const cur = userOf();
    if (!cur) return socket.emit('increase_feedback', { success: false, errorMessage: 'Not logged in' });
    cur.activeDevice = p.deviceUUID;
    clearInterval(socket.data.timer);
    socket.data.timer = setInterval(() => {
      const still = userOf(); if (!still) return;
      socket.emit('game_increase', { token: crypto.randomBytes(16).toString('hex') }, (r) => increaseFeedback(socket, still, r));
    }, game.network.increaseSeconds * 1000);
  });
  socket.on('disconnect', () => clearInterval(socket.data.timer));
});

server.listen(PORT, HOST, () => console.log(`listening on ${HOST}:${PORT}`));
